/*
 * Request shape that names one note to delete, by its long identifier.
 */
namespace Galvinia.TraceNetCloud.BlazorUI.API.Parameters;
public class DeleteNote
{
    public long NoteId { get; set; }
}
