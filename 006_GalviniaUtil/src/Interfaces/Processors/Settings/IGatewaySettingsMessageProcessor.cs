using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.Util.Interfaces.Processors.Settings
{
    public interface IGatewaySettingsMessageProcessor
    {
        /// <summary>
        /// Handles one settings message of a gateway.
        /// </summary>
        void ProcessMessage(EmbryxMessage message);
    }
}
