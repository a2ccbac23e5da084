/*
 * Immutable command for a controller's availability, found by external id. Its timestamp is either
 * stamped at construction or supplied by the caller.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Controllers.Commands;

public class UpdateControllerAvailabilityCommand : ICommand
{
    public UpdateControllerAvailabilityCommand(
        string externalId,
        bool isAvailable)
    {
        ExternalId = externalId;
        IsAvailable = isAvailable;
        // DateTime.UtcNow becomes a DateTimeOffset with a zero offset. Commands built this way
        // carry their creation time, not the time of the underlying event.
        TransactionDate = DateTime.UtcNow;
    }

    public UpdateControllerAvailabilityCommand(
        string externalId,
        bool isAvailable,
        DateTimeOffset transactionDate)
    {
        ExternalId = externalId;
        IsAvailable = isAvailable;
        TransactionDate = transactionDate;
    }

    public string ExternalId { get; }
    public bool IsAvailable { get; }
    public DateTimeOffset TransactionDate { get; }
}
