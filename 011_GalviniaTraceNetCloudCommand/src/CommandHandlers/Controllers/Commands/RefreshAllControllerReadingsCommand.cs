/*
 * Command naming the controller whose readings should all be refreshed; it carries only the
 * controller id.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Controllers.Commands;

public class RefreshAllControllerReadingsCommand : ICommand
{
    public RefreshAllControllerReadingsCommand(Guid controllerId)
    {
        this.ControllerId = controllerId;
    }

    public Guid ControllerId { get; }
}
