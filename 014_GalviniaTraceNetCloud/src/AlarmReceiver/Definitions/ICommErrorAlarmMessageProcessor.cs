/*
 * Contract taking one EmbryxMessage at a time, for CommError alarms.
 */
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.TraceNetCloud.AlarmReceiver.Definitions;

public interface ICommErrorAlarmMessageProcessor
{
    void ProcessMessage(EmbryxMessage message);
}
