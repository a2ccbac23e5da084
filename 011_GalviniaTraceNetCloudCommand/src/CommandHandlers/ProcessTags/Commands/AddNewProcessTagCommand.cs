/*
 * Immutable message describing a new process tag: the Guid to give it and its display name, both
 * fixed at construction.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.ProcessTags.Commands;

public class AddNewProcessTagCommand : ICommand
{
    public AddNewProcessTagCommand(Guid processTagId, string processTagName)
    {
        ProcessTagId = processTagId;
        ProcessTagName = processTagName;
    }

    public Guid ProcessTagId { get; }
    public string ProcessTagName { get; }
}
