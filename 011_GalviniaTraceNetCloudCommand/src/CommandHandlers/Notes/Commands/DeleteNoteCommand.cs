/*
 * Immutable request to delete the note with the given numeric id.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Notes.Commands;

public class DeleteNoteCommand : ICommand
{
    public DeleteNoteCommand(long noteId)
    {
        NoteId = noteId;
    }

    public long NoteId { get; }
}
