/*
 * Carries the Guid of an existing process tag and the name that replaces its current one, both
 * read-only after construction.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.ProcessTags.Commands;

public class RenameProcessTagCommand : ICommand
{
    public RenameProcessTagCommand(Guid processTagId, string newProcessTagName)
    {
        ProcessTagId = processTagId;
        NewProcessTagName = newProcessTagName;
    }

    public Guid ProcessTagId { get; }
    public string NewProcessTagName { get; }
}
