/*
 * Contract taking one EmbryxMessage at a time, for alarm values.
 */
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.TraceNetCloud.AlarmReceiver.Definitions;

public interface IAlarmValueMessageProcessor
{
    void ProcessMessage(EmbryxMessage message);
}
