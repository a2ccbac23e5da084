using System;

using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Circuits.Commands
{
    /// <summary>
    /// Command to change the circuit's setting state.
    /// </summary>
    /// <param name="circuitId">The circuit's Guid.</param>
    /// <param name="setting">The lockout/tagout setting.</param>
    public class ChangeCircuitLockoutTagOutCommand(Guid circuitId, LockoutTagOutValue setting) : ICommand
    {
        /// <summary>
        /// The circuit's Guid.
        /// </summary>
        public Guid CircuitId { get; } = circuitId;

        /// <summary>
        /// The lockout/tagout setting.
        /// </summary>
        public LockoutTagOutValue Setting { get; } = setting;
    }
}
