/*
 * Event for a reset request on a Swordfish device. It carries the network device id, a reset flag
 * and the external id; the constructor takes them in that order.
 */
using System;

namespace Galvinia.TraceNetCloud.Domain.Events.NetworkDevices
{
    public class SwordfishDeviceResetRequestedEvent : DomainEventBase<SwordfishDeviceResetRequestedEvent>
    {
        public SwordfishDeviceResetRequestedEvent(Guid networkDeviceId, bool reset, string externalId)
        {
            NetworkDeviceId = networkDeviceId;
            ExternalId = externalId;
            Reset = reset;
        }

        public Guid NetworkDeviceId { get; }
        public bool Reset { get; }
        public string ExternalId { get; }
    }
}
