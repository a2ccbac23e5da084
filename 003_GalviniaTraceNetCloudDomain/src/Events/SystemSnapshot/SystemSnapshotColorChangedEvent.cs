/*
 * Event recording a snapshot id with its old color and its new color; only the constructor assigns
 * the private setters.
 */
using System;

namespace Galvinia.TraceNetCloud.Domain.Events.SystemSnapshot
{
    public class SystemSnapshotColorChangedEvent : DomainEventBase<SystemSnapshotColorChangedEvent>
    {
        public SystemSnapshotColorChangedEvent(Guid snapshotId, string color, string newColor)
        {
            SnapshotId = snapshotId;
            Color = color;
            NewColor = newColor;
        }

        public Guid SnapshotId { get; }
        public string Color { get; private set; }
        public string NewColor { get; private set; }
    }
}
