/*
 * Removes one note from a snapshot, identified by the snapshot's Guid and the note's long id.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.SystemSnapshots.Commands;

public class DeleteSystemSnapshotNoteCommand: ICommand
{
    public DeleteSystemSnapshotNoteCommand(Guid snapshotId, long noteId)
    {
        SnapshotId = snapshotId;
        NoteId = noteId;
    }

    public Guid SnapshotId { get; }
    public long NoteId { get; private set; }
}
