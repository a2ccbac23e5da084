using System;

using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Circuits.Commands
{
    /// <summary>
    /// Command to refresh the settings on prem, readings and settings in the cloud.
    /// </summary>
    /// <param name="circuitId">The circuit's Id.</param>
    public class RefreshCircuitCommand(Guid circuitId) : ICommand
    {
        /// <summary>
        /// The circuit's Id.
        /// </summary>
        public Guid CircuitId { get; } = circuitId;
    }
}
