/*
 * Receives one EmbryxMessage per call for logging and returns nothing.
 */
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.Util.Interfaces.Processors
{
    public interface IEmbryxMessageFileProcessor
    {
        void LogMessage(EmbryxMessage message);
    }
}
