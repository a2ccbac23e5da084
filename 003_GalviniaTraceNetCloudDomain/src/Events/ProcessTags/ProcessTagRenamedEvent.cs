/*
 * Records a process tag rename as the tag Guid with the name before and after the change.
 */
using System;
using Galvinia.TraceNetCloud.Core.Domain.Events;

namespace Galvinia.TraceNetCloud.Domain.Events.ProcessTags;

public class ProcessTagRenamedEvent : DomainEventBase<ProcessTagRenamedEvent>
{
    public ProcessTagRenamedEvent(Guid processTagId, string oldName, string newName)
    {
        ProcessTagId = processTagId;
        OldName = oldName;
        NewName = newName;
    }

    public Guid ProcessTagId { get; }
    public string OldName { get; }
    public string NewName { get; }
}
