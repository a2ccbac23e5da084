/*
 * Processes one GalviniaMessage per call and returns no result.
 */
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.Util.Interfaces.Processors
{
    public interface IGalviniaMessageProcessor
    {
        void ProcessMessage(GalviniaMessage message);
    }
}
