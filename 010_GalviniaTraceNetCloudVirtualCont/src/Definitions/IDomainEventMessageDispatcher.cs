using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.TraceNetCloud.VirtualControllerServer.Definitions
{
    /// <summary>
    /// Routes each incoming device event message to the handler that matches its message type, so
    /// callers need no knowledge of individual handlers.
    /// </summary>
    public interface IDomainEventMessageDispatcher
    {
        /// <summary>
        /// Delegates processing of the supplied message to the correct handler based on the message type.
        /// </summary>
        /// <param name="message">The message to be processed.</param>
        void DispatchMessage(GenesisServerDomainEventMessageV1 message);
    }
}
