/*
 * Records a change of a circuit's process tag: the circuit's Guid and external id with the old and
 * new tag strings. All values are stored unchanged and read-only afterwards.
 */
using System;

namespace Galvinia.TraceNetCloud.Domain.Events.Circuits
{
    public class CircuitProcessTagChangedEvent : DomainEventBase<CircuitProcessTagChangedEvent>
    {
        public CircuitProcessTagChangedEvent(Guid circuitId, string externalId, string oldValue, string newValue)
        {
            CircuitId = circuitId;
            ExternalId = externalId;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public Guid CircuitId { get; }

        public string ExternalId { get; }

        public string OldValue { get; }

        public string NewValue { get; }
    }
}
