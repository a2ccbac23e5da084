using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.Util.Interfaces.Processors.Settings
{
    public interface ITestsMessageProcessor
    {
        /// <summary>
        /// Handles one tests message.
        /// </summary>
        void ProcessMessage(EmbryxMessage message);
    }
}
