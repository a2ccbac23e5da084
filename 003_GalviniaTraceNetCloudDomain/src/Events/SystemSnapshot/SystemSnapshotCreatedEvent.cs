/*
 * Event recording a snapshot's id, name, timestamp, icon, color and notes. The note entities are
 * kept but hidden from serialization, and ToString and other serializers emit a NoteDto copy of
 * each note instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json;

using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;

namespace Galvinia.TraceNetCloud.Domain.Events.SystemSnapshot
{
    public class SystemSnapshotCreatedEvent : DomainEventBase<SystemSnapshotCreatedEvent>
    {
        public SystemSnapshotCreatedEvent(Guid snapshotId, string snapshotName, DateTimeOffset timestamp, string icon, string color, IList<Note> notes)
        {
            SnapshotId = snapshotId;
            SnapshotName = snapshotName;
            Timestamp = timestamp;
            Icon = icon;
            Color = color;
            OriginalNotes = notes;
            // The copy is built once here, so later edits to the note entities do not show in
            // Notes; a null notes list makes Select throw ArgumentNullException.
            Notes = notes.Select(n => new NoteDto()
            {
                NoteId = n.NoteId,
                DeviceId = n.DeviceId,
                NoteText = n.NoteText
            }).ToList();
        }

        public Guid SnapshotId { get; }
        public DateTimeOffset Timestamp { get; private set; }
        public string SnapshotName { get; private set; } = string.Empty;
        [JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public IList<Note> OriginalNotes { get; private set; }

        public IList<NoteDto> Notes { get; }

        public string Icon { get; private set; } = string.Empty;
        public string Color { get; private set; } = string.Empty;
    }
}
