/*
 * Request shape for editing a note: the note's id, its device's Guid and the replacement text.
 */
namespace Galvinia.TraceNetCloud.BlazorUI.API.Parameters;

public class UpdateNote
{
    public long NoteId { get; set; }

    public Guid DeviceId { get; set; }

    public string NoteText { get; set; }
}
