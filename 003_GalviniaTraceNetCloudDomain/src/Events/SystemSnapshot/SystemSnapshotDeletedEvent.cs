/*
 * Immutable event holding a single snapshot id, serialized through the shared base class.
 */
using System;

namespace Galvinia.TraceNetCloud.Domain.Events.SystemSnapshot
{
    public class SystemSnapshotDeletedEvent : DomainEventBase<SystemSnapshotDeletedEvent>
    {
        public SystemSnapshotDeletedEvent(Guid snapshotId)
        {
            SnapshotId = snapshotId;
        }

        public Guid SnapshotId { get; }
    }
}
