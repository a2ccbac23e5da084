/*
 * Records a circuit's device address change as the circuit's Guid with the old and new external id
 * strings, stored unchanged and read-only after construction.
 */
using System;

namespace Galvinia.TraceNetCloud.Domain.Events.Circuits
{
    public class CircuitDeviceAddressChangedEvent : DomainEventBase<CircuitDeviceAddressChangedEvent>
    {
        public CircuitDeviceAddressChangedEvent(Guid circuitId, string oldExternalId, string newExternalId)
        {
            CircuitId = circuitId;
            OldExternalId = oldExternalId;
            NewExternalId = newExternalId;
        }

        public Guid CircuitId { get; }

        public string OldExternalId { get; }

        public string NewExternalId { get; }
    }
}
