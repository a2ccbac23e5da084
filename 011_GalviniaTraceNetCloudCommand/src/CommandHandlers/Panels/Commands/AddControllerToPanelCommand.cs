/*
 * Immutable request linking a controller to a panel, each identified by a Guid.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Panels.Commands;

public class AddControllerToPanelCommand : ICommand
{
    public AddControllerToPanelCommand(Guid panelId, Guid controllerId)
    {
        PanelId = panelId;
        ControllerId = controllerId;
    }

    public Guid PanelId { get; }
    public Guid ControllerId { get; }
}
