/*
 * Event recording a snapshot id with its previous icon and its new icon; only the constructor sets
 * the two strings, and both appear in the ToString output.
 */
using System;

namespace Galvinia.TraceNetCloud.Domain.Events.SystemSnapshot
{
    public class SystemSnapshotIconChangedEvent : DomainEventBase<SystemSnapshotIconChangedEvent>
    {
        public SystemSnapshotIconChangedEvent(Guid snapshotId, string icon, string newIcon)
        {
            SnapshotId = snapshotId;
            Icon = icon;
            NewIcon = newIcon;
        }

        public Guid SnapshotId { get; }
        public string Icon { get; private set; }
        public string NewIcon { get; private set; }
    }
}
