/*
 * Applies a batch of panel settings by forwarding the command's ExternalId and Settings to the
 * settings service; the handler itself does no checking.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.Panels.Commands;
using Galvinia.TraceNetCloud.Domain.Services.Panels.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Panels;

public class AddPanelSettingsCommandHandler : TransactedCommandHandlerBase<AddPanelSettingsCommand>
{
    private readonly IAddPanelSettingsService _addPanelSettingsService;

    public AddPanelSettingsCommandHandler(IAddPanelSettingsService addPanelSettingsService, ITransactedCommandHandlerDependencies baseDependencies) : base(baseDependencies)
    {
        _addPanelSettingsService = addPanelSettingsService;
    }

    /// <summary>
    /// The panel is addressed here by ExternalId rather than by a PanelId.
    /// </summary>
    protected override void HandleInternal(AddPanelSettingsCommand command)
    {
        _addPanelSettingsService.AddSetting(command.ExternalId, command.Settings);
    }
}
