/*
 * Records whether a controller is available by passing its external id, the availability flag and
 * the transaction date unchanged to the availability service. The service, not this handler,
 * decides how the date is used. Like the other transacted controller handlers, it is built from
 * the shared dependencies.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.Controllers.Commands;
using Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Controllers;

public class UpdateControllerAvailabilityCommandHandler : TransactedCommandHandlerBase<UpdateControllerAvailabilityCommand>
{
    private readonly IUpdateControllerAvailabilityService _updateControllerAvailabilityService;

    public UpdateControllerAvailabilityCommandHandler(IUpdateControllerAvailabilityService updateControllerAvailabilityService,
                                                      ITransactedCommandHandlerDependencies baseDependencies)
        : base(baseDependencies)
    {
        _updateControllerAvailabilityService = updateControllerAvailabilityService;
    }

    protected override void HandleInternal(UpdateControllerAvailabilityCommand command)
    {
        _updateControllerAvailabilityService
           .UpdateControllerAvailability(command.ExternalId, command.IsAvailable, command.TransactionDate);
    }
}
