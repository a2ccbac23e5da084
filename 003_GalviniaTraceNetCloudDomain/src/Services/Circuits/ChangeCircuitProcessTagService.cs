/*
 * Changes a circuit's process tag and, only if the circuit reports changes, saves it and hands its
 * pending events to the collector.
 */
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.Circuits.Definitions;

namespace Galvinia.TraceNetCloud.Domain.Services.Circuits;

public class ChangeCircuitProcessTagService: IChangeCircuitProcessTagService
{
    private readonly ICircuitRepository _circuitRepository;
    private readonly IDomainEventCollector _domainEventCollector;

    public ChangeCircuitProcessTagService(
        ICircuitRepository circuitRepository,
        IDomainEventCollector domainEventCollector)
    {
        _circuitRepository = circuitRepository;
        _domainEventCollector = domainEventCollector;
    }

    public void ChangeProcessTag(Guid circuitId, string newSetting)
    {
        var circuit = _circuitRepository.GetById(circuitId, true);

        // An unknown circuit id is ignored. No checks are made on newSetting here before it
        // reaches ChangeProcessTag.
        if (circuit == null)
            return;

        circuit.ChangeProcessTag(newSetting);

        // An unchanged circuit skips both the repository update and event collection.
        if (!circuit.HasChanges) return;

        _circuitRepository.Update(circuit);
        _domainEventCollector.Collect(circuit.GetPendingEvents());
    }
}
