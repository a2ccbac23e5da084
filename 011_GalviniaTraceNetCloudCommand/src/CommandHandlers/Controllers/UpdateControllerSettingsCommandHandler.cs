/*
 * Applies a controller's remote settings by forwarding the panel id, controller id, settings and
 * validate-only flag to the settings service. Whether anything is stored when ValidateOnly is set
 * is decided by the service, not here.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.Controllers.Commands;
using Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Controllers;

public class UpdateControllerSettingsCommandHandler : TransactedCommandHandlerBase<UpdateControllerSettingsCommand>
{
    private readonly IUpdateControllerSettingsService _updateControllerSettingsService;

    public UpdateControllerSettingsCommandHandler(IUpdateControllerSettingsService updateControllerSettingsService,
                                                  ITransactedCommandHandlerDependencies baseDependencies)
        : base(baseDependencies)
    {
        _updateControllerSettingsService = updateControllerSettingsService;
    }

    protected override void HandleInternal(UpdateControllerSettingsCommand command)
    {
        _updateControllerSettingsService.UpdateSettings(command.PanelId, command.ControllerId, command.RemoteSettings, command.ValidateOnly);
    }
}
