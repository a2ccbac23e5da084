/*
 * Event recording a snapshot id with its old and new timestamps; ToString emits both
 * DateTimeOffset values with their offsets, so they can be compared.
 */
using System;

namespace Galvinia.TraceNetCloud.Domain.Events.SystemSnapshot
{
    public class SystemSnapshotTimestampChangedEvent : DomainEventBase<SystemSnapshotTimestampChangedEvent>
    {
        public SystemSnapshotTimestampChangedEvent(Guid snapshotId, DateTimeOffset timeStamp, DateTimeOffset newValue)
        {
            SnapshotId = snapshotId;
            TimeStamp = timeStamp;
            NewTimeStamp = newValue;
        }

        public Guid SnapshotId { get; }
        public DateTimeOffset TimeStamp { get; private set; }
        public DateTimeOffset NewTimeStamp { get; private set; }
    }
}
