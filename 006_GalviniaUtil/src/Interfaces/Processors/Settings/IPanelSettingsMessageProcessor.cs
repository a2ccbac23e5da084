using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.Util.Interfaces.Processors.Settings
{
    public interface IPanelSettingsMessageProcessor
    {
        /// <summary>
        /// Handles one settings message of a panel.
        /// </summary>
        void ProcessMessage(EmbryxMessage message);
    }
}
