/*
 * Records a circuit's limiter change as the circuit's Guid with old and new limiter Guids. Either
 * limiter Guid may be null, and both are stored as passed.
 */
using System;

namespace Galvinia.TraceNetCloud.Domain.Events.Circuits
{
    public class CircuitLimiterChangedEvent : DomainEventBase<CircuitLimiterChangedEvent>
    {
        public CircuitLimiterChangedEvent(Guid circuitId, Guid? oldLimiterId, Guid? newLimiterId)
        {
            CircuitId = circuitId;
            OldLimiterId = oldLimiterId;
            NewLimiterId = newLimiterId;
        }

        public Guid CircuitId { get; }
        public Guid? OldLimiterId { get; }

        public Guid? NewLimiterId { get; }
    }
}
