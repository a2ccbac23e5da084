/*
 * Event asking that an alarm of a given type on a device, identified by external id and device
 * index, be acknowledged at a given time.
 */
using System;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;

namespace Galvinia.TraceNetCloud.Domain.Events.Alarms;

public class AlarmAckRequestedEvent : DomainEventBase<AlarmAckRequestedEvent>
{
    public AlarmAckRequestedEvent(string externalId, byte deviceIndex, EmbryxAlarmType type, DateTimeOffset ackDateTime)
    {
        ExternalId = externalId;
        DeviceIndex = deviceIndex;
        Type = type;
        AckDateTime = ackDateTime;
    }

    public string ExternalId { get; }
    /// <summary>
    /// The byte index passed in is widened to int here.
    /// </summary>
    public int DeviceIndex { get; }
    public EmbryxAlarmType Type { get; }
    public DateTimeOffset AckDateTime { get; }
}
