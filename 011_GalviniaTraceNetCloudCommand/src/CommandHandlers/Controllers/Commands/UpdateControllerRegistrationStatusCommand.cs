/*
 * Immutable command that sets a controller's registration status. The controller is identified
 * either by external id or by Guid, and a timestamp can be given with the external id. Each
 * constructor fills only the fields it takes.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Controllers.Commands;

public class UpdateControllerRegistrationStatusCommand : ICommand
{
    public UpdateControllerRegistrationStatusCommand(
        string externalId,
        DeviceRegistrationStatus newStatus)
    {
        ExternalId = externalId;
        NewStatus = newStatus;
    }

    /// <summary>
    /// This overload leaves ExternalId null and TransactionDate at its default. Code reading the
    /// command has to check ControllerId first.
    /// </summary>
    public UpdateControllerRegistrationStatusCommand(
        Guid controllerId,
        DeviceRegistrationStatus newStatus)
    {
        ControllerId = controllerId;
        NewStatus = newStatus;
    }

    /// <summary>
    /// Only this overload sets TransactionDate. The other two leave it at default(DateTimeOffset),
    /// rather than stamping the current time as the availability command does.
    /// </summary>
    public UpdateControllerRegistrationStatusCommand(
        string externalId,
        DeviceRegistrationStatus newStatus,
        DateTimeOffset transactionDate)
    {
        ExternalId = externalId;
        NewStatus = newStatus;
        TransactionDate = transactionDate;
    }

    public string ExternalId { get; }
    public Guid? ControllerId { get; }
    public DeviceRegistrationStatus NewStatus { get; }
    public DateTimeOffset TransactionDate { get; }
}
