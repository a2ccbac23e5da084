/*
 * Request shape for adding a note: the target device's Guid and the note text.
 */
namespace Galvinia.TraceNetCloud.BlazorUI.API.Parameters;
public class AddNote
{
    public Guid DeviceId { get; set; }

    public string NoteText { get; set; }
}
