/*
 * Models a text note tied to a device id, raising domain events when a note is created, its text
 * changes or it is deleted.
 */
using Galvinia.TraceNetCloud.Core.Domain;
using Galvinia.TraceNetCloud.Domain.Events.Notes;

namespace Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings
{
    public class Note : DomainEntityBase
    {
        public string NoteText { get; private set; } = "None";

        public Note(long id, Guid deviceId, string noteText)
        {
            NoteId = id;
            DeviceId = deviceId;
            NoteText = noteText;
        }
        public long NoteId { get; }
        public Guid DeviceId { get; }

        public static Note CreateNew(Guid deviceId, string noteText)
        {
            // New notes get id 0, so every note made here shares that id until something else
            // assigns one.
            var note = new Note(0, deviceId, noteText);
            note.RaiseEvent(new NoteCreatedEvent(note));
            return note;
        }

        public void UpdateNoteText(string noteText)
        {
            // Equal text is a no-op and raises nothing; the comparison is ordinal and
            // case-sensitive.
            if (NoteText.Equals(noteText))
            {
                return;
            }
            NoteText = noteText;
            this.RaiseEvent(new NoteUpdatedEvent(this));
        }

        public static void DeleteNote(Note note)
        {
            // Only raises the deletion event, carrying the id; the note object itself is left
            // unchanged.
            note.RaiseEvent(new NoteDeletedEvent(note.NoteId));
        }
    }
}
