/*
 * Event asking that an alarm of a given type on a device be cleared. The time is held in a
 * property named AckDateTime, and the byte index is widened to int.
 */
using System;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;

namespace Galvinia.TraceNetCloud.Domain.Events.Alarms;

public class ClearAlarmRequestedEvent : DomainEventBase<ClearAlarmRequestedEvent>
{
    public ClearAlarmRequestedEvent(string externalId, byte deviceIndex, EmbryxAlarmType type, DateTimeOffset ackDateTime)
    {
        ExternalId = externalId;
        DeviceIndex = deviceIndex;
        Type = type;
        AckDateTime = ackDateTime;
    }

    public string ExternalId { get; }
    public int DeviceIndex { get; }
    public EmbryxAlarmType Type { get; }
    public DateTimeOffset AckDateTime { get; }
}
