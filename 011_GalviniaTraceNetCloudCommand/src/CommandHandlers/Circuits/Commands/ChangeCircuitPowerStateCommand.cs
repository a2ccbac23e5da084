using System;

using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Circuits.Commands
{
    /// <summary>
    /// Command to change the circuit's setting state.
    /// </summary>
    /// <param name="circuitId">The circuit's Guid.</param>
    /// <param name="setting">The power state setting.</param>
    public class ChangeCircuitPowerStateCommand(Guid circuitId, CircuitPowerStateSetting setting) : ICommand
    {
        /// <summary>
        /// The circuit's Guid.
        /// </summary>
        public Guid CircuitId { get; } = circuitId;

        /// <summary>
        /// The power state setting.
        /// </summary>
        public CircuitPowerStateSetting Setting { get; } = setting;
    }
}
