/*
 * Replaces the text of an existing note with NoteText, identifying the note by the snapshot's Guid
 * and the note's long id.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.SystemSnapshots.Commands;

public class ChangeSystemSnapshotNoteCommand : ICommand
{
    public ChangeSystemSnapshotNoteCommand(Guid snapshotId, long noteId, string noteText)
    {
        SnapshotId = snapshotId;
        NoteId = noteId;
        NoteText = noteText;
    }

    public Guid SnapshotId { get; }
    public long NoteId { get; private set; }
    public string NoteText { get; private set; }
}
