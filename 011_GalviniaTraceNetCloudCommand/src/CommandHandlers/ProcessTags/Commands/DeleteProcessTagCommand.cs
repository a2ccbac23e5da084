/*
 * Carries only the Guid of the process tag to delete, and it cannot change after construction.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.ProcessTags.Commands;

public class DeleteProcessTagCommand : ICommand
{
    public DeleteProcessTagCommand(Guid processTagId)
    {
        ProcessTagId = processTagId;
    }

    public Guid ProcessTagId { get; }
}
