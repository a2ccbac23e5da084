/*
 * Declares setting a system snapshot's icon, which is passed as a string.
 */
using System;

namespace Galvinia.TraceNetCloud.Domain.Services.SystemSnapshots.Definitions
{
	public interface ISystemSnapshotIconChangeService
    {
        void ChangeSystemSnapshotIcon(Guid snapshotId, string newIcon);
    }
}
