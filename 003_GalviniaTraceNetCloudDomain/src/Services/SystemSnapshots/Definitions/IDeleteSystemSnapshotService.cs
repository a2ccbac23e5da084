/*
 * Declares deleting a system snapshot by its Guid id.
 */
using System;

namespace Galvinia.TraceNetCloud.Domain.Services.SystemSnapshots.Definitions
{
    public interface IDeleteSystemSnapshotService
    {
        void DeleteSystemSnapshot(Guid snapshotId);
    }
}
