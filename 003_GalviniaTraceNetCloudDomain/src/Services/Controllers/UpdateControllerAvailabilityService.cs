/*
 * Applies an availability change for an external id to every controller the repository returns for
 * it. Each controller's circuits are first handed to the circuit availability service; the
 * controller itself is then changed, saved and its events collected.
 */
namespace Galvinia.TraceNetCloud.Domain.Services.Controllers;

using System;
using System.Linq;
using Circuits.Definitions;
using Core.Domain.Events;
using Definitions;
using Repositories;

public class UpdateControllerAvailabilityService : IUpdateControllerAvailabilityService
{
    private readonly IControllerRepository _controllerRepository;
    private readonly IDomainEventCollector _eventCollector;
    private readonly IUpdateCircuitAvailabilityService _updateCircuitAvailabilityService;

    public UpdateControllerAvailabilityService(IControllerRepository controllerRepository, IDomainEventCollector eventCollector, IUpdateCircuitAvailabilityService updateCircuitAvailabilityService)
    {
        this._controllerRepository = controllerRepository;
        this._eventCollector = eventCollector;
        this._updateCircuitAvailabilityService = updateCircuitAvailabilityService;
    }

    public void UpdateControllerAvailability(string externalId, bool isAvailable, DateTimeOffset transactionDate)
    {
        // Several controllers can share one external id, and each is handled fully, including
        // event collection, before the next begins. With no match the loop does nothing.
        foreach (var controller in this._controllerRepository.GetByExternalId(externalId, true))
        {
            controller.Circuits.ToList().ForEach(c =>
                this._updateCircuitAvailabilityService.UpdateCircuitAvailability(c, isAvailable, transactionDate));

            controller.ChangeAvailability(isAvailable, transactionDate);

            this._controllerRepository.Update(controller);

            // We don't need the Controller after this point, so we can register it here. 
            this._eventCollector.Collect(controller.GetPendingEvents());
        }
    }
}
