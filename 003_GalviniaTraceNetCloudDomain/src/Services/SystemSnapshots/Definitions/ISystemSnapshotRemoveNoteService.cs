/*
 * Declares removing a note, found by long id, from a snapshot.
 */
namespace Galvinia.TraceNetCloud.Domain.Services.SystemSnapshots.Definitions
{
	public interface ISystemSnapshotRemoveNoteService
	{
		void RemoveNoteFromSystemSnapshot(System.Guid snapshotId, long noteId);
	}
}
