/*
 * Adds one note to a snapshot, giving the snapshot's Guid, a long note id and the note's text.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.SystemSnapshots.Commands;

public class AddSystemSnapshotNoteCommand : ICommand
{
    public AddSystemSnapshotNoteCommand(Guid snapshotId, long noteId, string noteText)
    {
        SnapshotId = snapshotId;
        NoteId = noteId;
        NoteText = noteText;
    }

    public Guid SnapshotId { get; }
    public long NoteId { get; private set; }
    public string NoteText { get; private set; }
}
