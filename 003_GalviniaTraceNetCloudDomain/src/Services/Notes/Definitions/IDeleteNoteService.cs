/*
 * Declares deleting a note identified by its long id.
 */
namespace Galvinia.TraceNetCloud.Domain.Services.Notes.Definitions
{
	public interface IDeleteNoteService
	{
		void Delete(long noteId);
	}
}
