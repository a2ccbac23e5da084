/*
 * Deletes a panel by passing the command's PanelId, its only input, to the delete service.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.Panels.Commands;
using Galvinia.TraceNetCloud.Domain.Services.Panels.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Panels;

public class DeletePanelCommandHandler : TransactedCommandHandlerBase<DeletePanelCommand>
{
    private readonly IDeletePanelService _deletePanelService;

    public DeletePanelCommandHandler(IDeletePanelService deletePanelService, ITransactedCommandHandlerDependencies baseDependencies) : base(baseDependencies)
    {
        _deletePanelService = deletePanelService;
    }

    /// <summary>
    /// No existence check happens here, so whether a missing panel is an error is left entirely to
    /// DeletePanel.
    /// </summary>
    protected override void HandleInternal(DeletePanelCommand command)
    {
        _deletePanelService.DeletePanel(command.PanelId);
    }
}
