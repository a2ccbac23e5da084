/*
 * Records an alarm state for a device, taking both its external id and Guid. Its parameters match
 * Alarm.CreateNew.
 */
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;

namespace Galvinia.TraceNetCloud.Domain.Services.Alarms.Definitions;

public interface IAddAlarmStateService
{
    void AddAlarmState(string externalId, Guid deviceId, EmbryxAlarmType alarmType, EmbryxAlarmState alarmState, DateTimeOffset eventDate, byte deviceIndex);
}
