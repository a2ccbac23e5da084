/*
 * Reports a device's alarm changing state: the alarm type, the new state, the device index, the
 * user name and comment, and the original event time, plus the device's hierarchy names.
 */
using System;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;

namespace Galvinia.TraceNetCloud.Messaging.DomainEvents;

public interface IAlarmStateUpdatedEvent : IHaveDeviceNameHierarchy
{
    Guid DeviceId { get; }
    EmbryxAlarmType AlarmType { get; }
    EmbryxAlarmState AlarmState { get; }
    byte DeviceIndex { get; }
    string UserName { get; }
    string Comment { get; }
    DateTimeOffset OriginalEventTimestamp { get; }
}
