/*
 * Records creation of a Note, hiding the entity from both JSON serializers. Its id, device Guid
 * and text are exposed as properties that read the entity on each access.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;
using Newtonsoft.Json;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;

namespace Galvinia.TraceNetCloud.Domain.Events.Notes;

public class NoteCreatedEvent : DomainEventBase<NoteCreatedEvent>
{
    public NoteCreatedEvent(Note newNote)
    {
        NewNote = newNote;
    }

    [Newtonsoft.Json.JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    public Note NewNote { get; }
    public long NoteId => NewNote.NoteId;
    public Guid DeviceId => NewNote.DeviceId;
    public string NoteText => NewNote.NoteText;
}
