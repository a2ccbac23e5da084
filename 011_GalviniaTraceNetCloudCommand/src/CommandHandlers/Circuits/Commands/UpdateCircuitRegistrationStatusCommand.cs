using System;

using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Circuits.Commands
{
    /// <summary>
    /// Command to update the Registration Status of the Circuit.
    /// </summary>
    public class UpdateCircuitRegistrationStatusCommand(string externalId, DeviceRegistrationStatus newStatus) : ICommand
    {
        /// <summary>
        /// Create a new update registration status command.
        /// </summary>
        public UpdateCircuitRegistrationStatusCommand(Guid circuitId, DeviceRegistrationStatus newStatus)
            : this(null, newStatus)
        {
            // Built through the primary constructor with a null external id, so a command made
            // this way carries only the Guid and no transaction date.
            CircuitId = circuitId;
        }

        /// <summary>
        /// Create a new update registration status command.
        /// </summary>
        public UpdateCircuitRegistrationStatusCommand(string externalId, DeviceRegistrationStatus newStatus, DateTimeOffset transactionDate)
            : this(externalId, newStatus)
        {
            // Only the external-id overload with a date sets this; other forms leave it at
            // default(DateTimeOffset).
            TransactionDate = transactionDate;
        }
        /// <summary>
        /// The External Circuit Id.
        /// </summary>
        public string ExternalId { get; } = externalId;

        /// <summary>
        /// The Circuit Id, includes 0 values.
        /// </summary>
        public Guid? CircuitId { get; } = null;

        /// <summary>
        /// The new status.
        /// </summary>
        public DeviceRegistrationStatus NewStatus { get; } = newStatus;

        /// <summary>
        /// The transaction date of the request to change the registration status of the circuit.
        /// </summary>
        public DateTimeOffset TransactionDate { get; }
    }
}
