/*
 * Immutable request carrying a note's numeric id, the Guid of the device it belongs to, and the
 * replacement text, all fixed at construction.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Notes.Commands;

public class UpdateNoteCommand : ICommand
{
    public UpdateNoteCommand(long noteId, Guid deviceId, string noteText)
    {
        NoteId = noteId;
        DeviceId = deviceId;
        NoteText = noteText;
    }

    public long NoteId { get; }
    public Guid DeviceId { get; }
    public string NoteText { get; }
}
