using System;

using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Circuits.Commands
{
    /// <summary>
    /// Command to refresh all cached circuit settings.
    /// </summary>
    /// <param name="circuitId">The circuit's Id.</param>
    public class RefreshAllCircuitSettingsCommand(Guid circuitId) : ICommand
    {
        /// <summary>
        /// The circuit's Id.
        /// </summary>
        public Guid CircuitId { get; } = circuitId;
    }
}
