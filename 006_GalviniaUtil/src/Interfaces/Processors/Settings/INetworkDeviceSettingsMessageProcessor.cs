using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.Util.Interfaces.Processors.Settings
{
    public interface INetworkDeviceSettingsMessageProcessor
    {
        /// <summary>
        /// Handles one settings or config message of a network device.
        /// </summary>
        void ProcessMessage(EmbryxMessage message);
    }
}
