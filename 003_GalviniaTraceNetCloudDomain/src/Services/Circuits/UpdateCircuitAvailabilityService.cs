/*
 * Sets a circuit's available or unavailable state and stamps it with a transaction time. A circuit
 * can be given directly or looked up by its external id, and an unknown external id ends the call
 * quietly. The circuit is always saved after the change, and its pending events are passed to the
 * event collector.
 */
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Circuits;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.Circuits.Definitions;

using IDomainEventCollector = Galvinia.TraceNetCloud.Core.Domain.Events.IDomainEventCollector;

namespace Galvinia.TraceNetCloud.Domain.Services.Circuits;

public class UpdateCircuitAvailabilityService : IUpdateCircuitAvailabilityService
{
    private readonly ICircuitRepository _circuitRepository;

    private readonly IDomainEventCollector _eventCollector;



    public UpdateCircuitAvailabilityService(ICircuitRepository circuitRepository, IDomainEventCollector eventCollector)
    {
        _circuitRepository = circuitRepository;

        _eventCollector = eventCollector;
    }



    public void UpdateCircuitAvailability(string externalId, bool isAvailable, 
                                          DateTimeOffset? transactionDate = null)
    {

        // The lookup flag here is false, whereas the other circuit services in this folder pass
        // true.
        CircuitBase? circuit = _circuitRepository.GetByExternalId(externalId, false);

        if (circuit == null)
        {
            return;
        }

        UpdateCircuitAvailability(circuit, isAvailable, transactionDate);
    }


    public void UpdateCircuitAvailability(CircuitBase circuit, bool isAvailable, 
                                          DateTimeOffset? transactionDate = null)
    {
        // A missing transaction date defaults to the current local time with its offset, so every
        // change carries a timestamp.
        circuit.ChangeAvailability(isAvailable, transactionDate ?? DateTimeOffset.Now);

        _circuitRepository.Update(circuit);

        _eventCollector.Collect(circuit.GetPendingEvents());
    }
}
