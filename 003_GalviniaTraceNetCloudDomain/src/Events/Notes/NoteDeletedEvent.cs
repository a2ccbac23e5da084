/*
 * Records deletion of a note by its long id alone; no entity is held.
 */
using Galvinia.TraceNetCloud.Core.Domain.Events;

namespace Galvinia.TraceNetCloud.Domain.Events.Notes;

public class NoteDeletedEvent : DomainEventBase<NoteDeletedEvent>
{
    public NoteDeletedEvent(long noteId)
    {
        NoteId = noteId;
    }

    public long NoteId { get; }
}
