/*
 * Declares creating a note with the given text for a device id.
 */
namespace Galvinia.TraceNetCloud.Domain.Services.Notes.Definitions
{
	public interface IAddNoteService
	{
		void CreateNewNote(System.Guid deviceId, string noteText);
	}
}
