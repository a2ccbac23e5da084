/*
 * Immutable request to attach note text to the device with the given Guid. Both values are set
 * once in the constructor.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Notes.Commands;

public class AddNoteCommand : ICommand
{
    public AddNoteCommand(Guid deviceId, string noteText)
    {
        DeviceId = deviceId;
        NoteText = noteText;
    }

    public Guid DeviceId { get; }
    public string NoteText { get; }
}
