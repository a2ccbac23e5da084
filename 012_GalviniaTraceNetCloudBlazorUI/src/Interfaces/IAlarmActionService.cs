/*
 * Contract for acknowledging or clearing one alarm, addressed by device id, device index and alarm
 * type.
 */
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;

namespace Galvinia.TraceNetCloud.BlazorUI.Interfaces;

public interface IAlarmActionService
{
    void AcknowledgeAlarm(Guid deviceId, int deviceIndex, EmbryxAlarmType alarmType);
    void ClearAlarm(Guid deviceId, int deviceIndex, EmbryxAlarmType alarmType);
}
