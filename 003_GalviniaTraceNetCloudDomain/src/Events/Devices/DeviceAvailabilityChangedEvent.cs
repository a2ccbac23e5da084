/*
 * Records a device's availability flipping between two boolean states, with its Guid, external id
 * and transaction time. The caller either supplies the time or lets the constructor stamp it.
 */
using System;

namespace Galvinia.TraceNetCloud.Domain.Events.Devices
{
    public class DeviceAvailabilityChangedEvent : DomainEventBase<DeviceAvailabilityChangedEvent>
    {
        /// <summary>
        /// newStatus is an in parameter: it is passed by read-only reference and then copied into
        /// NewStatus.
        /// </summary>
        public DeviceAvailabilityChangedEvent(Guid deviceId, string externalId, bool oldStatus, in bool newStatus,
            DateTimeOffset transactionDate)
        {
            DeviceId = deviceId;
            ExternalId = externalId;
            OldStatus = oldStatus;
            NewStatus = newStatus;
            TransactionDate = transactionDate;
        }

        /// <summary>
        /// This overload stamps TransactionDate with DateTimeOffset.Now, the local clock with its
        /// local offset, at construction time.
        /// </summary>
        public DeviceAvailabilityChangedEvent(Guid deviceId, string externalId, bool oldStatus, in bool newStatus)
        {
            DeviceId = deviceId;
            ExternalId = externalId;
            OldStatus = oldStatus;
            NewStatus = newStatus;
            TransactionDate = DateTimeOffset.Now;
        }

        public Guid DeviceId { get; }
        public string ExternalId { get; }
        public bool OldStatus { get; }
        public bool NewStatus { get; }
        public DateTimeOffset TransactionDate { get; }
    }
}
