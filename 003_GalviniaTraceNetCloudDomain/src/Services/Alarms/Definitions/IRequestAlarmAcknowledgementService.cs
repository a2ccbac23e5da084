/*
 * Requests acknowledgement of one alarm, chosen by device Guid, device index and alarm type. The
 * index is an int here, while Alarm holds a byte.
 */
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;

namespace Galvinia.TraceNetCloud.Domain.Services.Alarms.Definitions;

public interface IRequestAlarmAcknowledgementService
{
    void AcknowledgeAlarm(Guid deviceId, int deviceIndex, EmbryxAlarmType embryxAlarmType);
}
