using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.TraceNetCloud.MessageReceiver.Processors
{
    public interface IFirmwareInformationProcessor
    {
        /// <summary>
        /// Records firmware version and date info messages and firmware update progress messages.
        /// </summary>
        void ProcessMessage(EmbryxMessage message);
    }
}
