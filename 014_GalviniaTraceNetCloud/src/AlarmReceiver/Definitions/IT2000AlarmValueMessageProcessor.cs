/*
 * Contract taking one EmbryxMessage at a time, for T2000 alarm values.
 */
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.TraceNetCloud.AlarmReceiver.Definitions;

public interface IT2000AlarmValueMessageProcessor
{
    void ProcessMessage(EmbryxMessage message);
}
