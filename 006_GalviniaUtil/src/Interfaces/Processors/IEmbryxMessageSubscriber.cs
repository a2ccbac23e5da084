/*
 * Handles one EmbryxMessage per call and returns nothing to the caller.
 */
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.Util.Interfaces.Processors
{
    public interface IEmbryxMessageSubscriber
    {
        void Handle(EmbryxMessage message);
    }
}
