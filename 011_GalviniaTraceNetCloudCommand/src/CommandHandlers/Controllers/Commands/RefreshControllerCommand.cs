/*
 * Command naming the controller to refresh; it holds only that controller's id.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Controllers.Commands;

public class RefreshControllerCommand : ICommand
{
    public RefreshControllerCommand(Guid controllerId)
    {
        this.ControllerId = controllerId;
    }

    public Guid ControllerId { get; }
}
