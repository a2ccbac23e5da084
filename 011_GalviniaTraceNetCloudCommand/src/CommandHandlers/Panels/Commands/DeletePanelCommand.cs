/*
 * Immutable request to delete the panel with the given Guid.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Panels.Commands;

public class DeletePanelCommand : ICommand
{
    public DeletePanelCommand(Guid panelId)
    {
        PanelId = panelId;
    }

    public Guid PanelId { get; }
}
