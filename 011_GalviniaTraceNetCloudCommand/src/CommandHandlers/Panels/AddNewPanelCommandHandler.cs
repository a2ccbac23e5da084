/*
 * Turns an add-new-panel command into one call to the panel creation service, forwarding the
 * command's six values unchanged.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.Panels.Commands;
using Galvinia.TraceNetCloud.Domain.Services.Panels.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Panels;

public class AddNewPanelCommandHandler : TransactedCommandHandlerBase<AddNewPanelCommand>
{
    private readonly ICreatePanelService _createPanelService;

    public AddNewPanelCommandHandler(ICreatePanelService createPanelService, ITransactedCommandHandlerDependencies baseDependencies) : base(baseDependencies)
    {
        _createPanelService = createPanelService;
    }

    protected override void HandleInternal(AddNewPanelCommand command)
    {
        // Arguments go in the order id, name, bridge, type, settings, location, and must follow
        // CreatePanel's parameter order.
        _createPanelService.CreatePanel(command.PanelId, command.PanelName, command.BridgeId, command.PanelType, command.Settings, command.LocationId);
    }
}
