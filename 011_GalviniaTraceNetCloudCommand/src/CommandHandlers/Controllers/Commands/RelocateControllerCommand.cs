/*
 * Command to move a controller under a new parent, holding the controller id and the target parent
 * id.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Controllers.Commands;

public class RelocateControllerCommand: ICommand
{
    public RelocateControllerCommand(Guid controllerId, Guid parentId)
    {
        this.ControllerId = controllerId;
        this.ParentId = parentId;
    }

    public Guid ControllerId { get; }
    public Guid ParentId { get; }
}
