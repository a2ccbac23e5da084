using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.Util.Interfaces.Processors.Settings
{
    public interface IControllerSettingsMessageProcessor
    {
        /// <summary>
        /// Handles one settings message of a controller.
        /// </summary>
        void ProcessMessage(EmbryxMessage message);
    }
}
