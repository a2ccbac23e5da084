using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.TraceNetCloud.MessageReceiver.Processors
{
    public interface IGatewaySystemMessageProcessor
    {
        /// <summary>
        /// Passes a gateway's system status messages on to the gateway status processor.
        /// </summary>
        void ProcessMessage(EmbryxMessage message);
    }
}
