using System;

using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Circuits.Commands
{
    /// <summary>
    /// Command to refresh the cached readings for a circuit.
    /// </summary>
    /// <param name="circuitId">The Circuit Id.</param>
    public class RefreshAllCircuitReadingsCommand(Guid circuitId) : ICommand
    {
        /// <summary>
        /// The Circuit Id.
        /// </summary>
        public Guid CircuitId { get; } = circuitId;
    }
}
