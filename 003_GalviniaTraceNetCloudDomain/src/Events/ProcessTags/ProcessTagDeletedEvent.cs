/*
 * Records deletion of a process tag by its Guid only; no entity is held.
 */
using System;
using Galvinia.TraceNetCloud.Core.Domain.Events;

namespace Galvinia.TraceNetCloud.Domain.Events.ProcessTags;

public class ProcessTagDeletedEvent : DomainEventBase<ProcessTagDeletedEvent>
{
    public ProcessTagDeletedEvent(Guid processTagId)
    {
        ProcessTagId = processTagId;
    }

    public Guid ProcessTagId { get; }
}
