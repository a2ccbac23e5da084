/*
 * Carries out an add-controller-to-panel command by handing its panel and controller ids to the
 * injected service. All work beyond that single call happens in the service or the base class.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.Panels.Commands;
using Galvinia.TraceNetCloud.Domain.Services.Panels.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Panels;

public class AddControllerToPanelCommandHandler : TransactedCommandHandlerBase<AddControllerToPanelCommand>
{
    /// <summary>
    /// Set once in the constructor and used by every call to HandleInternal.
    /// </summary>
    private readonly IAddControllerToPanelService _addControllerToPanelService;

    public AddControllerToPanelCommandHandler(IAddControllerToPanelService addControllerToPanelService, ITransactedCommandHandlerDependencies baseDependencies) : base(baseDependencies)
    {
        _addControllerToPanelService = addControllerToPanelService;
    }

    protected override void HandleInternal(AddControllerToPanelCommand command)
    {
        _addControllerToPanelService.AddController(command.PanelId, command.ControllerId);
    }
}
