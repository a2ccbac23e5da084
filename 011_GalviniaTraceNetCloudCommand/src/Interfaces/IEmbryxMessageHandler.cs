using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.TraceNetCloud.Command.Interfaces
{
    /// <summary>
    /// Interface for Embryx message handlers.
    /// </summary>
    public interface IEmbryxMessageHandler
    {
        /// <summary>
        /// Handles an Embryx message.
        /// </summary>
        /// <param name="message"></param>
        bool Handle(EmbryxMessage message);
    }
}
