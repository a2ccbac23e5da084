/*
 * Records whether a circuit is reachable by passing its external id and availability flag to the
 * availability service.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.Circuits.Commands;
using Galvinia.TraceNetCloud.Domain.Services.Circuits.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Circuits;

public class UpdateCircuitAvailabilityCommandHandler : TransactedCommandHandlerBase<UpdateCircuitAvailabilityCommand>
{
    private readonly IUpdateCircuitAvailabilityService _updateCircuitAvailabilityService;

    public UpdateCircuitAvailabilityCommandHandler(
        IUpdateCircuitAvailabilityService updateCircuitAvailabilityService,
        ITransactedCommandHandlerDependencies baseDependencies)
        : base(baseDependencies)
    {
        _updateCircuitAvailabilityService = updateCircuitAvailabilityService;
    }

    protected override void HandleInternal(UpdateCircuitAvailabilityCommand command)
    {
        // The circuit is found only by its string ExternalId. The command has no Guid path, unlike
        // the registration and settings handlers.
        _updateCircuitAvailabilityService.UpdateCircuitAvailability(command.ExternalId, command.IsAvailable);
    }
}
