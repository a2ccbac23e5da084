using System;

namespace Galvinia.TraceNetCloud.Domain.Events.SystemSnapshot
{
    /// <summary>
    /// SnapshotName holds the old name and SnapshotNewName the new one; both default to empty until
    /// the constructor sets them.
    /// </summary>
    public class SystemSnapshotRenamedEvent : DomainEventBase<SystemSnapshotRenamedEvent>
    {
        /// <summary>
        /// Event raised when a system snapshot is renamed
        /// </summary>
        /// <param name="snapshotId">The id of the system snapshot</param>
        /// <param name="snapshotName">The old name of the system snapshot</param>
        /// <param name="snapshotNewName">The new name of the system snapshot</param>
        public SystemSnapshotRenamedEvent(Guid snapshotId, string snapshotName, string snapshotNewName)
        {
            SnapshotId = snapshotId;
            SnapshotName = snapshotName;
            SnapshotNewName = snapshotNewName;
        }

        public Guid SnapshotId { get; }
        public string SnapshotName { get; private set; } = string.Empty;
        public string SnapshotNewName { get; private set; } = string.Empty;
    }
}
