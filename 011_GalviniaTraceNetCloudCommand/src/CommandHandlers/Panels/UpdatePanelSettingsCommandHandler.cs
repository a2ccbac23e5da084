/*
 * Pushes remote panel settings to the update service, forwarding the command's PanelId and
 * RemoteSettings without changing them.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.Panels.Commands;
using Galvinia.TraceNetCloud.Domain.Services.Panels.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Panels;

/// <summary>
/// The command type is written with its full namespace here and in HandleInternal. Both spellings
/// must name the same type for the override to match the base class.
/// </summary>
public class UpdatePanelSettingsCommandHandler : TransactedCommandHandlerBase<Galvinia.TraceNetCloud.Command.CommandHandlers.Panels.Commands.UpdatePanelSettingsCommand>
{
    private readonly IUpdatePanelSettingsService _updatePanelSettingsService;

    public UpdatePanelSettingsCommandHandler(IUpdatePanelSettingsService updatePanelSettingsService, ITransactedCommandHandlerDependencies baseDependencies) : base(baseDependencies)
    {
        _updatePanelSettingsService = updatePanelSettingsService;
    }

    protected override void HandleInternal(Galvinia.TraceNetCloud.Command.CommandHandlers.Panels.Commands.UpdatePanelSettingsCommand command)
    {
        _updatePanelSettingsService.UpdateSettings(command.PanelId, command.RemoteSettings);
    }
}
