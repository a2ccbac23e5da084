/*
 * Records a system alert state change only when it differs from the live alert. The live
 * repository gives the current alert for an item and alert type. If state and severity both match,
 * the call returns with no insert and no events; otherwise a new SystemAlert is inserted and its
 * pending events go to the collector.
 */
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Core.Enumerations.SystemAlerts;
using Galvinia.TraceNetCloud.Domain.Entities.SystemAlerts;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.SystemAlerts.Definitions;

namespace Galvinia.TraceNetCloud.Domain.Services.SystemAlerts;

public class AddSystemAlertStateService : IAddSystemAlertStateService
{
    private readonly ISystemAlertRepository _systemAlertRepository;
    private readonly ILiveSystemAlertRepository _liveSystemAlertRepository;
    private readonly IDomainEventCollector _domainEventCollector;
    
    public AddSystemAlertStateService(ISystemAlertRepository systemAlertRepository, ILiveSystemAlertRepository liveSystemAlertRepository, IDomainEventCollector domainEventCollector)
    {
        _systemAlertRepository = systemAlertRepository;
        _liveSystemAlertRepository = liveSystemAlertRepository;
        _domainEventCollector = domainEventCollector;
    }

    public void AddSystemAlertState(string associatedItem, SystemAlertType systemAlertType, SystemAlertState systemAlertState, SystemAlertSeverity systemAlertSeverity, DateTimeOffset eventDate)
    {
        var existingAlert = _liveSystemAlertRepository.GetSystemAlert(associatedItem, systemAlertType);
        // The event date is not compared, so a repeat report with the same state and severity but
        // a later date is dropped. When there is no live alert, the report is always inserted.
        if (existingAlert != null && systemAlertState == existingAlert.SystemAlertState
                                  && systemAlertSeverity == existingAlert.SystemAlertSeverity)
        {
            // No state change... Do not insert...
            return;
        }

        var newAlert = SystemAlert.CreateNew(associatedItem, systemAlertType, systemAlertState, systemAlertSeverity, eventDate);
        _systemAlertRepository.Insert(newAlert);

        // ToList materializes the pending events before they are passed to the collector.
        var alertEvents = newAlert.GetPendingEvents(false).ToList();
        _domainEventCollector.Collect(alertEvents);
    }
}
