/*
 * Routes an add-settings command to the domain service, passing its external id and settings on
 * unchanged; the handler holds only that service and leaves everything around the call to the
 * transacted base class.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.Controllers.Commands;
using Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Controllers;

public class AddControllerSettingsCommandHandler : TransactedCommandHandlerBase<AddControllerSettingsCommand>
{
    private readonly IAddControllerSettingsService _addControllerSettingsService;

    public AddControllerSettingsCommandHandler(
        IAddControllerSettingsService addControllerSettingsService, ITransactedCommandHandlerDependencies baseDependencies) :
        base(baseDependencies)
    {
        _addControllerSettingsService = addControllerSettingsService;
    }

    protected override void HandleInternal(AddControllerSettingsCommand command)
    {
        // No checks happen here, so empty or null settings reach the service exactly as the
        // command holds them.
        _addControllerSettingsService.AddSettings(command.ExternalId, command.Settings);
    }
}
