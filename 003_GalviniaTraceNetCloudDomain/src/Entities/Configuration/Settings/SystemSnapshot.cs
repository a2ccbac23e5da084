/*
 * Holds a named, timestamped snapshot with an icon, a color and notes, and raises a domain event
 * on itself for each change. Rename and the Change methods first compare the new value with the
 * current one and return early when they match, so events mark real changes only. The note methods
 * edit Notes in place and match notes by NoteId. CreateNew raises creation events, while the
 * public constructor only restores state.
 */
using Galvinia.TraceNetCloud.Core.Domain;
using Galvinia.TraceNetCloud.Domain.Events.SystemSnapshot;
using Galvinia.TraceNetCloud.Domain.Interfaces;

namespace Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings
{
    public class SystemSnapshot : DomainEntityBase, IRenamable
    {
        public string SnapshotName { get; private set; } = string.Empty;
        public string Icon { get; private set; } = string.Empty;
        public string Color { get; private set; } = string.Empty;

        /// <summary>
        /// Must be a mutable list because the note methods add and remove in place; the constructor
        /// stores the caller's list itself.
        /// </summary>
        public IList<Note> Notes { get; set; } = new List<Note>();

        public SystemSnapshot(Guid snapshotId, string snapshotName, DateTimeOffset timestamp, string icon, string color, IList<Note> notes)
        {
            SnapshotId = snapshotId;
            SnapshotName = snapshotName;
            Timestamp = timestamp;
            Icon = icon;
            Color = color;
            Notes = notes;
        }
        public Guid SnapshotId { get; }
        public DateTimeOffset Timestamp { get; private set; }

        public void Rename(string newName)
        {
            if (this.SnapshotName == newName)
            {
                return;
            }

            string oldName = SnapshotName;
            this.SnapshotName = newName;
            RaiseEvent(new SystemSnapshotRenamedEvent(this.SnapshotId, oldName, newName));
        }

        public void ChangeTimestamp(DateTimeOffset newValue)
        {
            // DateTimeOffset equality compares UTC instants, so 10:00+01:00 and 09:00+00:00 count
            // as equal, and the new offset is not stored.
            if (this.Timestamp == newValue)
            {
                return;
            }

            var oldValue = Timestamp;
            this.Timestamp = newValue;
            RaiseEvent(new SystemSnapshotTimestampChangedEvent(this.SnapshotId, oldValue, newValue));
        }
        public void ChangeIcon(string newValue)
        {
            if (this.Icon == newValue)
            {
                return;
            }

            string oldValue = Icon;
            this.Icon = newValue;
            RaiseEvent(new SystemSnapshotIconChangedEvent(this.SnapshotId, oldValue, newValue));
        }

        public void ChangeColor(string newValue)
        {
            if (this.Color == newValue)
            {
                return;
            }

            string oldValue = Color;
            this.Color = newValue;
            RaiseEvent(new SystemSnapshotColorChangedEvent(this.SnapshotId, oldValue, newValue));
        }

        /// <summary>
        /// There is no duplicate check on noteId; the note's DeviceId is the snapshot id, and the
        /// event is raised on every call.
        /// </summary>
        public void AddNewNote(long noteId, string noteText)
        {
            var note = new Note(noteId, this.SnapshotId, noteText);
            this.Notes.Add(note);
            RaiseEvent(new SystemSnapshotNoteAddedEvent(this.SnapshotId, note));
        }

        public void RemoveExistingNote(long noteId)
        {
            // An unknown id is a silent no-op. With duplicate ids only the first match is removed,
            // and notes from CreateNew all carry id 0.
            if (!Notes.Any(i => i.NoteId.Equals(noteId)))
            {
                return;
            }

            var existingNote = Notes.First(i => i.NoteId.Equals(noteId));
            this.Notes.Remove(existingNote);
            RaiseEvent(new SystemSnapshotNoteDeletedEvent(this.SnapshotId, existingNote));
        }

        public void ReplaceExistingNote(Note existingNote, string changedText)
        {
            if (!Notes.Any(i => i.NoteId.Equals(existingNote.NoteId)))
            {
                return;
            }

            var oldNote = Notes.First(i => i.NoteId.Equals(existingNote.NoteId));

            Notes.Remove(oldNote);
            // A copy keeps the old text for the event when the caller passed the listed note itself.
            oldNote = new Note(oldNote.NoteId, oldNote.DeviceId, oldNote.NoteText);

            // The caller's note is changed and appended, so it moves to the end of the list.
            // UpdateNoteText raises its own event only when the text differs, but the snapshot
            // event below is always raised.
            existingNote.UpdateNoteText(changedText);
            Notes.Add(existingNote);

            RaiseEvent(new SystemSnapshotNoteChangedEvent(this.SnapshotId, oldNote, existingNote));
        }

        public void DeleteAction()
        {
            // Only raises the deletion event; fields and notes stay as they are.
            RaiseEvent(new SystemSnapshotDeletedEvent(this.SnapshotId));
        }

        public static SystemSnapshot CreateNew(Guid snapshotId, string snapshotName, DateTimeOffset timestamp, string icon, string color, IList<string> notes)
        {
            // Each text becomes a Note with id 0 and the snapshot id as DeviceId. Each note raises
            // its own creation event before the snapshot's event is raised.
            var notesLst = notes.Select(n => Note.CreateNew(snapshotId, n)).ToList();
            var snapshot = new SystemSnapshot(snapshotId, snapshotName, timestamp, icon, color, notesLst);
            snapshot.RaiseEvent(new SystemSnapshotCreatedEvent(snapshotId, snapshotName, timestamp, icon, color, notesLst));
            return snapshot;
        }
    }
}
