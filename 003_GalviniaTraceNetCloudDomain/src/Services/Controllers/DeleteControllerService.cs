/*
 * Deletes controllers by id or by object, choosing a deletion path by controller type. Each path
 * deletes the controller's circuits first. It then marks the controller as Removing, saves it and
 * collects its events. Next it deletes the controller from the repository. Only if that delete
 * succeeds does it collect the deleted events. NV910 and NV920 controllers raise one
 * ControllerDeletedEvent per distinct parent external id of their circuits, each carrying a clone
 * with that id. Other types raise one event of a type chosen by controller class.
 */
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Core.Exceptions;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Events.Circuits;
using Galvinia.TraceNetCloud.Domain.Events.Controllers;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.Circuits.Definitions;
using Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;

namespace Galvinia.TraceNetCloud.Domain.Services.Controllers;

public class DeleteControllerService(IPanelRepository panelRepository, IControllerRepository controllerRepository,
        IDeleteCircuitService deleteCircuitService, IGenesisPanelRepository genesisPanelRepository,
        IModifyDomainEvents domainEventModifier, IDomainEventCollector eventCollector)
    : IDeleteControllerService
{
    private readonly IPanelRepository _panelRepository = panelRepository;
    private readonly IControllerRepository _controllerRepository = controllerRepository;
    private readonly IDeleteCircuitService _deleteCircuitService = deleteCircuitService;
    private readonly IGenesisPanelRepository _genesisPanelRepository = genesisPanelRepository;
    private readonly IModifyDomainEvents _domainEventModifier = domainEventModifier;
    private readonly IDomainEventCollector _eventCollector = eventCollector;

    /// <summary>
    /// The id is first looked up as a controller. If none is found, it is looked up as a Genesis
    /// panel, and every controller on that panel is deleted. An id matching neither throws. Any
    /// exception is written to the console and rethrown with its stack trace unchanged.
    /// </summary>
    public void DeleteController(Guid controllerId)
    {
        try
        {
            if (_controllerRepository.Exists(controllerId))
            {
                DeleteController(_controllerRepository.GetById(controllerId));
            }
            else if (_genesisPanelRepository.Exists(controllerId))
            {
                var panel = _genesisPanelRepository.GetById(controllerId);
                // ToList copies the panel's controllers before the loop, so the loop does not
                // enumerate the panel's own collection while deletions run.
                panel.Controllers.ToList().ForEach(DeleteController);
            }
            else
            {
                throw new TraceNetCloudException($"Could not find the specified Controller ({controllerId})");
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
            throw;
        }
    }

    /// <summary>
    /// A null controller is ignored. NV910 and NV920 are matched before the general cases and go to
    /// the panel-aware 900-series path.
    /// </summary>
    public void DeleteController(ControllerBase controller)
    {
        if (controller == null)
        {
            return;
        }

        switch (controller)
        {
            //CIRCUITS ARE CHAINED AND CHILDREN DON'T NEED TO BE DELETED SEPARATELY
            case NV910 or NV920:
                DeleteNVent900SeriesController(controller);
                return;
            case T2000:
                DeleteConventionalController(controller);
                //WE DON'T WANT THE PARENT TO TRIGGER THE DELETION,
                // OTHERWISE IT WILL END UP IN A LOOP
                _domainEventModifier.ModifyDomainEvents(e =>
                {
                    if (e is CircuitDeletedEvent circuitDeletedEvent)
                    {
                        circuitDeletedEvent.TriggerRemoveChild = false;
                    }
                });
                return;
            default:
                DeleteConventionalController(controller);
                return;
        }
    }

    private void DeleteConventionalController(ControllerBase controller)
    {
        foreach (var circuit in controller.Circuits)
        {
            _deleteCircuitService.DeleteCircuit(circuit);
        }

        UpdateDeviceRegistrationStatus(controller);

        // If the repository reports that the delete failed, no deleted event is collected. The
        // Removing status saved just before stays in place.
        if (_controllerRepository.Delete(controller.ControllerId) == false)
        {
            return;
        }

        // HTC and HTC3 controllers get their own deleted event types. Any other controller gets
        // the generic ControllerDeletedEvent.
        if (controller is HTC htc)
        {
            _eventCollector.Collect(new HtcControllerDeletedEvent(htc));
        }
        else if (controller is HTC3 htc3)
        {
            _eventCollector.Collect(new Htc3ControllerDeletedEvent(htc3));
        }
        else
        {
            _eventCollector.Collect(new ControllerDeletedEvent(controller));
        }
    }

    /// <summary>
    /// Runs before the repository delete on every path, so the Removing status and its events are
    /// collected even when the delete then fails.
    /// </summary>
    private void UpdateDeviceRegistrationStatus(ControllerBase controller)
    {
        controller.ChangeRegistrationStatus(DeviceRegistrationStatus.Removing);
        _controllerRepository.Update(controller);
        _eventCollector.CollectDomainEvents(controller);
    }

    private void DeleteNVent900SeriesController(ControllerBase controller)
    {
        //DIRECT CONNECT NVENT900
        if (controller.PanelId == null)
        {
            DeleteDirectConnectController(controller);
        }
        //CONTROLLER CONNECTED TO A PANEL
        else
        {
            DeletePanelController(controller);
        }
    }

    private void DeleteDirectConnectController(ControllerBase controller)
    {
        // The HashSet removes duplicates. Three circuits whose parent ids are A, A and B lead to
        // two deleted events, one for A and one for B.
        var domainEvents = new HashSet<string>();
        foreach (var circuit in controller.Circuits)
        {
            domainEvents
                .Add(circuit.ExternalId.GetParentExternalId()); //KEEP TRACK OF DELETE NOTIFICATIONS THAT NEED TO BE SENT

            _deleteCircuitService.DeleteCircuit(circuit);
        }

        UpdateDeviceRegistrationStatus(controller);

        if (_controllerRepository.Delete(controller.ControllerId) == false)
        {
            return;
        }

        foreach (var externalId in domainEvents)
        {
            _eventCollector.Collect(new ControllerDeletedEvent(Clone(controller, externalId)));
        }
    }

    /// <summary>
    /// PanelId is non-null here, because DeleteNVent900SeriesController only calls this method in
    /// its non-null branch.
    /// </summary>
    private void DeletePanelController(ControllerBase controller)
    {
        var panel = _panelRepository.GetById(controller.PanelId!.Value);

        var domainEvents =
            new HashSet<string>(); //KEEP TRACK OF DELETE NOTIFICATIONS THAT NEED TO BE SENT

        foreach (var circuit in controller.Circuits)
        {
            domainEvents
                .Add(circuit.ExternalId.GetParentExternalId()); //KEEP TRACK OF DELETE NOTIFICATIONS THAT NEED TO BE SENT

            _deleteCircuitService.DeleteCircuit(circuit);
        }

        // Collects the parent external ids still used by circuits of the panel's other
        // controllers. These ids must not get a deleted event.
        var circuitsNoDeleted =
            panel.Controllers.Where(m => m.ControllerId != controller.ControllerId).SelectMany(o => o.Circuits)
                .Select(c => c.ExternalId.GetParentExternalId()).ToHashSet();

        UpdateDeviceRegistrationStatus(controller);

        if (_controllerRepository.Delete(controller.ControllerId) == false)
        {
            return;
        }

        //REMOVE THE ONES THAT DON'T HAVE A CIRCUIT (NOT DELETED)
        var circuitsToRemove = domainEvents.Except(circuitsNoDeleted);
        foreach (var externalId in circuitsToRemove)
        {
            _eventCollector.Collect(new ControllerDeletedEvent(Clone(controller, externalId)));
        }
    }

    /// <summary>
    /// Builds a copy with the same controller id, panel, BonefishId and name, but with the given
    /// external id. Both callers are only reached for NV910 and NV920, so the
    /// NotImplementedException branch is not reached from this class.
    /// </summary>
    private static ControllerBase Clone(ControllerBase baseController, string newExternalId)
    {
        return baseController switch
        {
            NV910 => NV910.CreateNew(baseController.ControllerId, newExternalId, baseController.PanelId,
                baseController.BonefishId, baseController.Name),
            NV920 => NV920.CreateNew(baseController.ControllerId, newExternalId, baseController.PanelId,
                baseController.BonefishId, baseController.Name),
            _ => throw new NotImplementedException("Clone not implemented for Controller type " + baseController
                .GetType().Name)
        };
    }
}
