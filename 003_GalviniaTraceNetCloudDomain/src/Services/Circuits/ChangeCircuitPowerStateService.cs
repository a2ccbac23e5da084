/*
 * Requests a new power state for a circuit by writing the CircuitPowerStateSetting's name into the
 * circuit's RelayType setting, then saves the circuit and collects its pending events.
 */
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.Circuits.Definitions;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values;

namespace Galvinia.TraceNetCloud.Domain.Services.Circuits;

public class ChangeCircuitPowerStateService : IChangeCircuitPowerStateService
{
    private readonly ICircuitRepository _circuitRepository;
    private readonly IDomainEventCollector _domainEventCollector;

    public ChangeCircuitPowerStateService(
        ICircuitRepository circuitRepository,
        IDomainEventCollector domainEventCollector)
    {
        _circuitRepository = circuitRepository;
        _domainEventCollector = domainEventCollector;
    }

    public void RequestPowerStateChange(Guid circuitId, CircuitPowerStateSetting newSetting)
    {
        var circuit = _circuitRepository.GetById(circuitId, true);

        if (circuit == null)
            return;
        
        // The enum name is passed as the second UnitValue argument, with string.Empty as the
        // first, unlike the single-argument form the lockout service uses.
        circuit.UpdateSetting(EmbryxCircuitSetting.RelayType, new UnitValue(string.Empty, newSetting.ToString()));

        // No change means no save and no events. A missing circuit, above, also returns without
        // any log entry.
        if (!circuit.HasChanges) return;

        _circuitRepository.Update(circuit);
        _domainEventCollector.Collect(circuit.GetPendingEvents());
    }
}
