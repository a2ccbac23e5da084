/*
 * Carries one alarm-state change for an external device: the alarm type, its new state, when it
 * happened and a device index. DeviceIndex is 0 when the caller omits it, and unlike the other
 * properties it cannot be reassigned after construction.
 */
using System;

using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Alarms.Commands
{
    public class AddAlarmStateCommand : ICommand
    {
        public AddAlarmStateCommand(string externalId, EmbryxAlarmType alarmType, EmbryxAlarmState alarmState, DateTimeOffset eventDate, byte deviceIndex = 0)
        {
            ExternalId = externalId;
            AlarmType = alarmType;
            AlarmState = alarmState;
            EventDate = eventDate;
            DeviceIndex = deviceIndex;
        }

        public string ExternalId { get; set; }
        public EmbryxAlarmType AlarmType { get; set; }
        public EmbryxAlarmState AlarmState { get; set; }
        public DateTimeOffset EventDate { get; set; }
        public byte DeviceIndex { get; }
    }
}
