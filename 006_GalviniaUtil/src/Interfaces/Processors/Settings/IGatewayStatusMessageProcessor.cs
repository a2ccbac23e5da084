using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.Util.Interfaces.Processors.Settings
{
    public interface IGatewayStatusMessageProcessor
    {
        /// <summary>
        /// Handles one system status message of a gateway.
        /// </summary>
        void ProcessMessage(EmbryxMessage message);
    }
}
