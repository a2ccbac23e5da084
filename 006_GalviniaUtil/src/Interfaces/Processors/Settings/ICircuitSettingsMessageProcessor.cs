using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.Util.Interfaces.Processors.Settings
{
    public interface ICircuitSettingsMessageProcessor
    {
        /// <summary>
        /// Handles one settings message of a circuit.
        /// </summary>
        void ProcessMessage(EmbryxMessage message);
    }
}
