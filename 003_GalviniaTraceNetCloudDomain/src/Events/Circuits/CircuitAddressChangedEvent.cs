/*
 * Records a change of a circuit's external id as an event. It carries the circuit's Guid, its
 * registered parent's external id, and the old and new ids, all set once in the constructor and
 * read-only afterwards.
 */
using System;

namespace Galvinia.TraceNetCloud.Domain.Events.Circuits
{
    public class CircuitAddressChangedEvent : DomainEventBase<CircuitAddressChangedEvent>
    {
        public CircuitAddressChangedEvent(Guid circuitId, string registeredParentExternalId, string oldExternalId,
            string newExternalId)
        {
            CircuitId = circuitId;
            RegisteredParentExternalId = registeredParentExternalId;
            OldExternalId = oldExternalId;
            NewExternalId = newExternalId;
        }

        public Guid CircuitId { get; }
        public string RegisteredParentExternalId { get; }

        public string OldExternalId { get; }

        public string NewExternalId { get; }
    }
}
