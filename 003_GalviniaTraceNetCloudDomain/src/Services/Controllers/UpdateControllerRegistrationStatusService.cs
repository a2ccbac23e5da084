/*
 * Sets the registration status of every controller found for an external id. A controller is saved
 * and its events collected only when the status change left it with changes.
 */
namespace Galvinia.TraceNetCloud.Domain.Services.Controllers;

using System;
using Core.Domain.Events;
using Definitions;
using Entities.Configuration.Controllers;
using Dalrevik.Enumerations;
using Logging.Interface;
using Repositories;

public class UpdateControllerRegistrationStatusService : IUpdateControllerRegistrationStatusService
{
    private readonly IControllerRepository _controllerRepository;
    private readonly IDomainEventCollector _domainEventCollector;
    private readonly ILogHelper _logHelper;

    public UpdateControllerRegistrationStatusService(IControllerRepository controllerRepository, IDomainEventCollector domainEventCollector, ILogHelper logHelper)
    {
        this._controllerRepository = controllerRepository;
        this._domainEventCollector = domainEventCollector;
        this._logHelper = logHelper;
    }

    public void UpdateController(string externalId, DeviceRegistrationStatus newStatus, DateTimeOffset? transactionDate = null)
    {
        foreach (var controller in this._controllerRepository.GetByExternalId(externalId))
        {
            // A missing transactionDate is replaced by DateTimeOffset.Now on each iteration, so
            // controllers updated in one call can receive slightly different times.
            this.UpdateControllerInternal(controller, newStatus, transactionDate ?? DateTimeOffset.Now);
        }
    }

    private void UpdateControllerInternal(ControllerBase controller, DeviceRegistrationStatus newStatus, DateTimeOffset transactionDate)
    {
        controller?.ChangeRegistrationStatus(newStatus, transactionDate);

        // Comparing with true treats a null controller and an unchanged one alike, so neither is
        // saved nor produces events.
        if (controller?.HasChanges != true)
        {
            return;
        }

        this._controllerRepository.Update(controller);

        this._domainEventCollector.Collect(controller.GetPendingEvents());
    }
}
