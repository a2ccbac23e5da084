/*
 * Models one device alarm, keyed by external id, alarm type and byte device index, and changes its
 * state by raising domain events. CreateNew builds the alarm and raises an AlarmStateUpdatedEvent
 * with a device Guid that the entity does not keep; the constructor raises nothing.
 * RequestAlarmAcknowledgement and RequestToClearAlarm set Acknowledging or Clearing and raise
 * request events, while Ack sets Acknowledged and raises a state update. All three ignore alarms
 * that are already Acknowledged or Normal.
 */
using Galvinia.TraceNetCloud.Core.Domain;
using Galvinia.TraceNetCloud.Domain.Events.Alarms;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;

namespace Galvinia.TraceNetCloud.Domain.Entities.Alarms;

public class Alarm : DomainEntityBase
{
    /// <summary>
    /// Raises no event, so CreateNew is the route that also announces the starting state.
    /// </summary>
    public Alarm(string externalId,
        EmbryxAlarmType type,
        EmbryxAlarmState state,
        DateTimeOffset eventDate,
        byte deviceIndex = 0)
    {
        ExternalId = externalId;
        Type = type;
        State = state;
        EventDate = eventDate;
        DeviceIndex = deviceIndex;
    }

    public string ExternalId { get; }
    public EmbryxAlarmType Type { get; }
    public EmbryxAlarmState State { get; private set; }
    public DateTimeOffset EventDate { get; private set; }
    public byte DeviceIndex { get; }

    public void RequestAlarmAcknowledgement(DateTimeOffset ackTime)
    {
        switch (State)
        {
            // If this alarm is already acknowledged or clear, skip this move.
            case EmbryxAlarmState.Acknowledged:
            case EmbryxAlarmState.Normal:
                return;
        }

        // Every other state falls through, including Acknowledging itself, so a repeated request
        // overwrites EventDate and raises another AlarmAckRequestedEvent.
        State = EmbryxAlarmState.Acknowledging;
        EventDate = ackTime;
        RaiseEvent(new AlarmAckRequestedEvent(ExternalId, DeviceIndex, Type, ackTime));
    }

    public void Ack(Guid deviceId, DateTimeOffset ackTime)
    {
        switch (State)
        {
            // If this alarm is already ack or clear, skip this move.
            case EmbryxAlarmState.Acknowledged:
            case EmbryxAlarmState.Normal:
                return;
        }

        // This is reached from any state except the two skipped ones, including Acknowledging and
        // Clearing. The deviceId in the event comes from the caller because the alarm stores none.
        State = EmbryxAlarmState.Acknowledged;
        EventDate = ackTime;
        RaiseEvent(new AlarmStateUpdatedEvent(ExternalId, deviceId, Type, State, EventDate, DeviceIndex));
    }

    public void RequestToClearAlarm(DateTimeOffset ackTime)
    {
        switch (State)
        {
            // If this alarm is already acknowledged or clear, skip this move.
            case EmbryxAlarmState.Acknowledged:
            case EmbryxAlarmState.Normal:
                return;
        }

        State = EmbryxAlarmState.Clearing;
        EventDate = ackTime;
        RaiseEvent(new ClearAlarmRequestedEvent(ExternalId, DeviceIndex, Type, ackTime));
    }

    public static Alarm CreateNew(
        string externalId,
        Guid deviceId,
        EmbryxAlarmType alarmType,
        EmbryxAlarmState alarmState,
        in DateTimeOffset eventDate,
        byte deviceIndex = 0)
    {
        var newAlarmState = new Alarm(externalId, alarmType, alarmState, eventDate, deviceIndex);
        newAlarmState.RaiseEvent(new AlarmStateUpdatedEvent(externalId, deviceId, alarmType, alarmState, eventDate, deviceIndex));
        
        return newAlarmState;
    }
}
