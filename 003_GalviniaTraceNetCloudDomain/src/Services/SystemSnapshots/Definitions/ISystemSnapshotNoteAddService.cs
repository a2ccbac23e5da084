/*
 * Declares adding a note with a caller-supplied long id and text to a snapshot identified by Guid.
 */
using System;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels;

namespace Galvinia.TraceNetCloud.Domain.Services.SystemSnapshots.Definitions
{
	public interface ISystemSnapshotNoteAddService
	{
		void AddNoteToSystemSnapshot(long noteId, Guid snapshotId, string noteText);
	}
}
