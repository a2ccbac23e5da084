/*
 * Declares renaming a system snapshot, found by Guid id, to a new name.
 */
using System;

namespace Galvinia.TraceNetCloud.Domain.Services.SystemSnapshots.Definitions
{
	public interface ISystemSnapshotRenameService
    {
        void RenameSystemSnapshot(Guid snapshotId, string newSnapshotName);
    }
}
