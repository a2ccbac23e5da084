/*
 * Changes a circuit's registration status. The circuit can be found by external id or by its Guid,
 * and both paths lead into UpdateCircuitInternal. That method does nothing for a null circuit. It
 * saves the circuit and collects its pending events only when the circuit reports changes after
 * the status change.
 */
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Circuits;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.Circuits.Definitions;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

using IDomainEventCollector = Galvinia.TraceNetCloud.Core.Domain.Events.IDomainEventCollector;

namespace Galvinia.TraceNetCloud.Domain.Services.Circuits;

public class UpdateCircuitRegistrationStatusService : IUpdateCircuitRegistrationStatusService
{
    private readonly ICircuitRepository _circuitRepository;

    private readonly IDomainEventCollector _domainEventCollector;

    private readonly ILogHelper _logHelper;



    public UpdateCircuitRegistrationStatusService(ICircuitRepository circuitRepository,
                                                  IDomainEventCollector domainEventCollector, ILogHelper logHelper)
    {
        _circuitRepository = circuitRepository;
        _domainEventCollector = domainEventCollector;

        _logHelper = logHelper;

    }



    /// <summary>
    /// This overload uses the caller's transaction date, or the current time when none is given.
    /// </summary>
    public void UpdateCircuit(string externalId, DeviceRegistrationStatus newStatus, 
                              DateTimeOffset? transactionDate = null)
    {
        CircuitBase? circuit = _circuitRepository.GetByExternalId(externalId, true);

        UpdateCircuitInternal(circuit, newStatus, transactionDate ?? DateTimeOffset.Now);
    }


    /// <summary>
    /// This overload always stamps the change with the current time.
    /// </summary>
    public void UpdateCircuit(Guid circuitId, DeviceRegistrationStatus newStatus)
    {
        CircuitBase? circuit = _circuitRepository.GetById(circuitId, true);

        UpdateCircuitInternal(circuit, newStatus, DateTimeOffset.Now);
    }

    /// <summary>
    /// The null-conditional calls let an unknown circuit pass through without any exception.
    /// </summary>
    public void UpdateCircuitInternal(CircuitBase? circuit, DeviceRegistrationStatus newStatus, DateTimeOffset transactionDate)
    {
        circuit?.ChangeRegistrationStatus(newStatus, transactionDate);

        // The comparison with true is false both for a null circuit and for one without changes,
        // so neither of those cases writes to the repository or collects events.
        if (circuit?.HasChanges == true)
        {

            _circuitRepository.Update(circuit);

            _domainEventCollector.Collect(circuit.GetPendingEvents());
        }
    }
}
