using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.Util.Interfaces.Processors.Readings
{
    public interface IReadingMessageProcessor
    {
        /// <summary>
        /// Handles one reading message of a device.
        /// </summary>
        void ProcessMessage(EmbryxMessage message);
    }
}
