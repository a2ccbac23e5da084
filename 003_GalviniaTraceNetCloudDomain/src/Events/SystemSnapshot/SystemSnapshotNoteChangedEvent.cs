/*
 * Event pairing a snapshot id with a note and its changed counterpart. Both entities are hidden
 * from serialization; flat properties expose the first note's id, device id and text and the
 * second note's id and text.
 */
using System;

using Newtonsoft.Json;

using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Dalrevik;

namespace Galvinia.TraceNetCloud.Domain.Events.SystemSnapshot
{
    public class SystemSnapshotNoteChangedEvent : DomainEventBase<SystemSnapshotNoteChangedEvent>
    {
        public SystemSnapshotNoteChangedEvent(Guid snapshotId, Note note, Note changedNote)
        {
            SnapshotId = snapshotId;
            Note = note;
            ChangedNote = changedNote;
        }

        public Guid SnapshotId { get; }
        [JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public Note Note { get; }
        public long NoteId => Note.NoteId;
        public Guid DeviceId => Note.DeviceId;
        public string NoteText => Note.NoteText;
        [JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public Note ChangedNote { get; }
        /// <summary>
        /// These properties read ChangedNote each time, so a null changed note makes serialization
        /// throw.
        /// </summary>
        public long ChangedNoteId => ChangedNote.NoteId;
        public string ChangedNoteText => ChangedNote.NoteText;
    }
}
