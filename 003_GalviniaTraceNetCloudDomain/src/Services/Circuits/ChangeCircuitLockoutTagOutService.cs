/*
 * Sets a circuit's LockoutTagOut setting from a LockoutTagOutValue, storing the value's name as
 * text, then saves the circuit and collects its pending events.
 */
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.Circuits.Definitions;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values;

namespace Galvinia.TraceNetCloud.Domain.Services.Circuits;

public class ChangeCircuitLockoutTagOutService: IChangeCircuitLockoutTagOutService
{
    private readonly ICircuitRepository _circuitRepository;
    private readonly IDomainEventCollector _domainEventCollector;

    public ChangeCircuitLockoutTagOutService(
        ICircuitRepository circuitRepository,
        IDomainEventCollector domainEventCollector)
    {
        _circuitRepository = circuitRepository;
        _domainEventCollector = domainEventCollector;
    }

    public void RequestLockoutTagOutChange(Guid circuitId, LockoutTagOutValue newSetting)
    {
        var circuit = _circuitRepository.GetById(circuitId, true);

        // An unknown circuit id is ignored silently, with no log entry and no exception.
        if (circuit == null)
            return;
        
        circuit.UpdateSetting(EmbryxCircuitSetting.LockoutTagOut, new UnitValue(newSetting.ToString()));

        // When UpdateSetting leaves the circuit unchanged, the method stops before saving or
        // collecting events. Otherwise the circuit is updated first and its pending events are
        // collected after.
        if (!circuit.HasChanges) return;

        _circuitRepository.Update(circuit);
        _domainEventCollector.Collect(circuit.GetPendingEvents());
    }
}
