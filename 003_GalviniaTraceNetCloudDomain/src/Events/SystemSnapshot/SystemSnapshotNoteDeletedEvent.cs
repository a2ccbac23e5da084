/*
 * Event pairing a snapshot id with a note; serialization skips the entity and emits the note's id,
 * device id and text instead, each read from the note on access, so a null note makes ToString
 * throw.
 */
using System;

using Newtonsoft.Json;

using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;

namespace Galvinia.TraceNetCloud.Domain.Events.SystemSnapshot
{
    public class SystemSnapshotNoteDeletedEvent : DomainEventBase<SystemSnapshotNoteDeletedEvent>
    {
        public SystemSnapshotNoteDeletedEvent(Guid snapshotId, Note note)
        {
            SnapshotId = snapshotId;
            Note = note;
        }

        public Guid SnapshotId { get; }
        [JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public Note Note { get; }
        public long NoteId => Note.NoteId;
        public Guid DeviceId => Note.DeviceId;
        public string NoteText => Note.NoteText;
    }
}
