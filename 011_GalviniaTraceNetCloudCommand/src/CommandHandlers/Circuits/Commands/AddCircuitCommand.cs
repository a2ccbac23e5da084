using System;

using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Circuits.Commands
{
    /// <summary>
    /// Command to add a circuit to a device.
    /// </summary>
    /// <param name="controllerId">The Id of the Controller.</param>
    /// <param name="circuitId">The new Circuit Id.</param>
    /// <param name="circuitNumber">The Circuit Number.</param>
    /// <param name="circuitChannel">The Circuit Channel.</param>
    /// <param name="circuitType">The Circuit Type. Optional, defaults to DeviceType.Circuit.</param>

    public class AddCircuitCommand(
        Guid controllerId,
        Guid circuitId,
        int circuitNumber,
        int circuitChannel,
        DeviceType circuitType = DeviceType.Circuit,
        string circuitName = "",
        string processTagName = null,
        bool createRtd = true
    ) : ICommand
    {

        /// <summary>
        /// The Id of the Controller.
        /// </summary>
        public Guid ControllerId { get; } = controllerId;

        /// <summary>
        /// The new Circuit Id.
        /// </summary>
        public Guid CircuitId { get; } = circuitId;

        /// <summary>
        /// The Circuit Number.
        /// </summary>
        public int CircuitNumber { get; } = circuitNumber;

        /// <summary>
        /// The Circuit Channel.
        /// </summary>
        public int CircuitChannel { get; } = circuitChannel;

        /// <summary>
        /// The Circuit Type. Optional, defaults to DeviceType.HeatTraceOnOff.
        /// </summary>
        public DeviceType CircuitType { get; } = circuitType;

        /// <summary>
        /// The Circuit Name.
        /// </summary>
        public string CircuitName { get; } = circuitName;

        /// <summary>
        /// The Circuit Process Tag Name.
        /// </summary>
        public string ProcessTagName { get; } = processTagName;

        /// <summary>
        /// True if this circuit should create an RTD circuit.
        /// </summary>
        public bool CreateRtd { get; } = createRtd;
    }
}
