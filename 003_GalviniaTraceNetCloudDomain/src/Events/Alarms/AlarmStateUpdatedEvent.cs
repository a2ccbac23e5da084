/*
 * Event reporting a new state for one alarm on a device, created with the alarm's identity, type,
 * state and time. The names of the site, location, bridge, panel, controller and circuit, the user
 * name and the comment are not constructor arguments. Code in this assembly fills them afterwards
 * through the internal setters, and until then they are null.
 */
using System;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;
using Galvinia.TraceNetCloud.Messaging;
using Galvinia.TraceNetCloud.Messaging.DomainEvents;

namespace Galvinia.TraceNetCloud.Domain.Events.Alarms;

public class AlarmStateUpdatedEvent : DomainEventBase<AlarmStateUpdatedEvent>, 
    IAlarmStateUpdatedEvent
{
    public AlarmStateUpdatedEvent(string externalId, Guid deviceId, EmbryxAlarmType alarmType, EmbryxAlarmState alarmState, DateTimeOffset eventDate, byte deviceIndex = 0)
    {
        ExternalId = externalId;
        DeviceId = deviceId;
        AlarmType = alarmType;
        AlarmState = alarmState;
        EventDate = eventDate;
        DeviceIndex = deviceIndex;
        UserName = null;
        Comment = null;
    }

    public string SiteName { get; private set; }
    public string LocationName { get; private set; }
    public string BridgeName { get; private set; }
    public string PanelName { get; private set; }
    public string ControllerName { get; private set; }
    public string CircuitName { get; private set; }

    public string ExternalId { get; }
    public Guid DeviceId { get; }
    public EmbryxAlarmType AlarmType { get; }
    public EmbryxAlarmState AlarmState { get; }
    public DateTimeOffset EventDate { get; }
    public byte DeviceIndex { get;} 

    public string UserName { get; private set; }
    public string Comment { get; private set; }

    /// <summary>
    /// Holds the same value as EventDate, not the time the object was built.
    /// </summary>
    public DateTimeOffset OriginalEventTimestamp => EventDate;

    internal void SetDeviceNameHierarchy(IHaveDeviceNameHierarchy? deviceNameHierarchy)
    {
        // A null hierarchy, or a null name within it, becomes an empty string, so after this call
        // none of the six names is null.
        SiteName = deviceNameHierarchy?.SiteName ?? string.Empty;
        LocationName = deviceNameHierarchy?.LocationName ?? string.Empty;
        BridgeName = deviceNameHierarchy?.BridgeName ?? string.Empty;
        PanelName = deviceNameHierarchy?.PanelName ?? string.Empty;
        ControllerName = deviceNameHierarchy?.ControllerName ?? string.Empty;
        CircuitName = deviceNameHierarchy?.CircuitName ?? string.Empty;
    }

    internal void SetUserName(string username)
    {
        UserName = username;
    }

    internal void SetComment(string comment)
    {
        Comment = comment;
    }
}
