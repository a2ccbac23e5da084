/*
 * Event recording that a circuit's T2000 mapping moved from one serial number to another, holding
 * the circuit id and both serial numbers exactly as given.
 */
using System;
using Galvinia.TraceNetCloud.Core.Domain.Events;

namespace Galvinia.TraceNetCloud.Domain.Events.Circuits;

public class T2000CircuitMapChangedEvent : DomainEventBase<T2000CircuitMapChangedEvent>
{
    public T2000CircuitMapChangedEvent(Guid circuitId, string previouslyMappedSerialNumber, string newlyMappedSerialNumber)
    {
        CircuitId = circuitId;
        PreviouslyMappedSerialNumber = previouslyMappedSerialNumber;
        NewlyMappedSerialNumber = newlyMappedSerialNumber;
    }

    public Guid CircuitId { get; }
    public string PreviouslyMappedSerialNumber { get; }
    public string NewlyMappedSerialNumber { get; }
}
