/*
 * Records a circuit rename as the circuit's Guid and external id with the old and new name
 * strings. All values are fixed in the constructor.
 */
using System;

namespace Galvinia.TraceNetCloud.Domain.Events.Circuits;

public class CircuitRenamedEvent : DomainEventBase<CircuitRenamedEvent>
{
    public CircuitRenamedEvent(Guid circuitId, string externalId, string oldValue, string newValue)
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
