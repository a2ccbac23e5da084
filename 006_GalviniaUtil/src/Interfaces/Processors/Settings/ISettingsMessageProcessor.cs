using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.Util.Interfaces.Processors.Settings
{
    public interface ISettingsMessageProcessor
    {
        /// <summary>
        /// Routes a settings message to the processor for its kind of device.
        /// </summary>
        void ProcessMessage(EmbryxMessage message);
    }
}
