/*
 * Requests clearing of one alarm, chosen by device Guid, int device index and alarm type.
 */
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;

namespace Galvinia.TraceNetCloud.Domain.Services.Alarms.Definitions;

public interface IRequestToClearAlarmService
{
    void ClearAlarm(Guid deviceId, int deviceIndex, EmbryxAlarmType embryxAlarmType);
}
