/*
 * Records an update to a Note, keeping the entity out of JSON. The note id, device Guid and
 * current text are serialized through properties that read the entity whenever accessed.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;
using Newtonsoft.Json;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;

namespace Galvinia.TraceNetCloud.Domain.Events.Notes;

public class NoteUpdatedEvent : DomainEventBase<NoteUpdatedEvent>
{
    public NoteUpdatedEvent(Note note)
    {
        Note = note;
    }

    [Newtonsoft.Json.JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    public Note Note { get; }
    public long NoteId => Note.NoteId;
    public Guid DeviceId => Note.DeviceId;
    public string NoteText => Note.NoteText;
}
