using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.Util.Interfaces.Processors.Settings
{
    public interface ISensorSettingsMessageProcessor
    {
        /// <summary>
        /// Handles one settings message of a sensor.
        /// </summary>
        void ProcessMessage(EmbryxMessage message);
    }
}
