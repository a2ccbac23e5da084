/*
 * Declares replacing the text of a note, found by long id, within a snapshot.
 */
using System;

namespace Galvinia.TraceNetCloud.Domain.Services.SystemSnapshots.Definitions
{
	public interface ISystemSnapshotModifyNoteService
	{
		void ModifyExistingNote(Guid snapshotId, long noteId, string noteText);
	}
}
