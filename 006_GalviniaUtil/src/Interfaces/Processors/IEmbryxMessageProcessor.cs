/*
 * Processes one EmbryxMessage per call and returns no result.
 */
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.Util.Interfaces.Processors
{
    public interface IEmbryxMessageProcessor
    {
        void ProcessMessage(EmbryxMessage message);
    }
}
