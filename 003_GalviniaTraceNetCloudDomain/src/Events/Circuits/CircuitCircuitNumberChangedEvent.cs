/*
 * Records a circuit number change: the circuit's Guid and the old and new int numbers, fixed at
 * construction through get-only properties. Both numbers are stored as given, with no check that
 * they differ.
 */
using System;
using Galvinia.TraceNetCloud.Domain.Events;

namespace Galvinia.TraceNetCloud.Domain.Events.Circuits
{
    public class CircuitCircuitNumberChangedEvent : DomainEventBase<CircuitCircuitNumberChangedEvent>
    {
        public CircuitCircuitNumberChangedEvent(Guid circuitId, int oldCircuitNumber, int newCircuitNumber)
        {
            CircuitId = circuitId;
            OldCircuitNumber = oldCircuitNumber;
            NewCircuitNumber = newCircuitNumber;
        }

        public Guid CircuitId { get; }
        public int OldCircuitNumber { get; }

        public int NewCircuitNumber { get; }
    }
}
