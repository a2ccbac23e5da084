using System;

using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Circuits.Commands
{
    /// <summary>
    /// Command to update the online status on the legacy server.
    /// </summary>
    /// <param name="externalId">The External Circuit Id</param>
    /// <param name="isAvailable">True if the Circuit was found Online</param>
    public class UpdateCircuitAvailabilityCommand(string externalId, bool isAvailable) : ICommand
    {
        public UpdateCircuitAvailabilityCommand(string externalId, bool isAvailable, DateTimeOffset transactionDate)
            : this(externalId, isAvailable)
        {
            // Only this overload sets a transaction date; the two-argument form leaves it at
            // default(DateTimeOffset).
            TransactionDate = transactionDate;
        }

        /// <summary>
        /// The External Circuit Id
        /// </summary>
        public string ExternalId { get; } = externalId;

        /// <summary>
        /// True if the Circuit was found Online
        /// </summary>
        public bool IsAvailable { get; } = isAvailable;

        /// <summary>
        /// The transaction date of the request to change the availability of the circuit.
        /// </summary>
        public DateTimeOffset TransactionDate { get; }
    }
}
