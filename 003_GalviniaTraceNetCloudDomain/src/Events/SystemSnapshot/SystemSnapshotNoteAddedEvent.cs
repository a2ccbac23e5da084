/*
 * Event pairing a snapshot id with a note; both serializers skip the entity, and its id, device id
 * and text are exposed as flat properties instead.
 */
using System;

using Newtonsoft.Json;

using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;

namespace Galvinia.TraceNetCloud.Domain.Events.SystemSnapshot
{
    public class SystemSnapshotNoteAddedEvent : DomainEventBase<SystemSnapshotNoteAddedEvent>
    {
        public SystemSnapshotNoteAddedEvent(Guid snapshotId, Note note)
        {
            SnapshotId = snapshotId;
            Note = note;
        }

        public Guid SnapshotId { get; }
        [JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public Note Note { get; }
        /// <summary>
        /// These properties read Note on each access, so a null note makes them throw, and ToString
        /// throws too.
        /// </summary>
        public long NoteId => Note.NoteId;
        public Guid DeviceId => Note.DeviceId;
        public string NoteText => Note.NoteText;
    }
}
