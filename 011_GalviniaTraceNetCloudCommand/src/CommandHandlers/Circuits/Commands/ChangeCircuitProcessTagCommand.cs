using System;

using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Circuits.Commands
{
    /// <summary>
    /// Command to change the Circuit Process Tag
    /// </summary>
    public class ChangeCircuitProcessTagCommand(Guid circuitId, string processTag) : ICommand
    {
        /// <summary>
        /// The circuit's Guid.
        /// </summary>
        public Guid CircuitId { get; } = circuitId;

        /// <summary>
        /// The Process Tag.
        /// </summary>
        public string ProcessTag { get; } = processTag;
    }
}
