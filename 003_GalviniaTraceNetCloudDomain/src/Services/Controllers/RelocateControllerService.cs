/*
 * Moves a controller under a new parent, which may be a panel or a network device, and carries the
 * move through its circuits and sensors. RelocateController resolves the parent and detaches the
 * controller from its old panel. When the target network device differs, it calls
 * UpdateController, which rewrites the controller's device link and pushes the new device's serial
 * number down through UpdateCircuit and UpdateSensor. Each entity is saved, and its pending events
 * handed to the shared domain event collector, only when it reports changes, so a move that alters
 * nothing writes nothing.
 */
namespace Galvinia.TraceNetCloud.Domain.Services.Controllers;

using System;
using System.Linq;
using Entities.Configuration.Controllers;
using Core.Domain.Events;
using Definitions;
using Dalrevik.Enumerations;
using Dalrevik.Model;
using Repositories;

public class RelocateControllerService : IRelocateControllerService
{
    private readonly INetworkDeviceRepository _networkDeviceRepository;
    private readonly IPanelRepository _panelRepository;
    private readonly IGenesisPanelRepository _genesisPanelRepository;
    private readonly IControllerRepository _controllerRepository;
    private readonly ICircuitRepository _circuitRepository;
    private readonly ISensorRepository _sensorRepository;
    private readonly IDomainEventCollector _domainEventCollector;

    public RelocateControllerService(
        INetworkDeviceRepository networkDeviceRepository,
        IPanelRepository panelRepository,
        IGenesisPanelRepository genesisPanelRepository,
        IControllerRepository controllerRepository,
        ICircuitRepository circuitRepository,
        ISensorRepository sensorRepository,
        IDomainEventCollector domainEventCollector)
    {
        this._networkDeviceRepository = networkDeviceRepository;
        this._panelRepository = panelRepository;
        this._genesisPanelRepository = genesisPanelRepository;
        this._controllerRepository = controllerRepository;
        this._circuitRepository = circuitRepository;
        this._sensorRepository = sensorRepository;
        this._domainEventCollector = domainEventCollector;
    }

    public void RelocateController(Guid controllerId, Guid parentId)
    {
        var controller = this._controllerRepository.GetById(controllerId);
        var networkDeviceId = Guid.Empty;
        var panel = default(Entities.Configuration.Panels.PanelBase);

        // The parent id is first tried as a panel. A null panel, a panel without a
        // NetworkDeviceId, or any exception from the panel lookup lands in the catch, which treats
        // the id as a network device. If a panel was found but has no NetworkDeviceId, panel stays
        // assigned because it is set before the Value read.
        try
        {
            // Is Controller being relocated under a Panel?
            panel = this._panelRepository.GetById(parentId);
            networkDeviceId = panel.NetworkDeviceId!.Value;
        }
        catch
        {
            // Nope, a NetworkDevice.
            networkDeviceId = this._networkDeviceRepository.GetById(parentId).DeviceId;
        }

        // Remove it from the existing Panel unless it stays under the same Panel.
        if (panel == null || panel.PanelId != controller.PanelId)
        {
            // For a move to a different panel, the controller is detached here and attached again
            // at ChangePanel below. For a network-device parent it is only detached.
            controller.RemoveFromPanel();
        }

        // Update the ExternalId and associated objects to the new NetworkDevice if it's a different NetworkDevice
        if (networkDeviceId != Guid.Empty && controller.BonefishId != networkDeviceId)
        {
            // The device is fetched again by its DeviceId because the panel branch yields only an
            // id. A null result leaves the controller's device link and serial numbers unchanged.
            var networkDevice = this._networkDeviceRepository.GetById(networkDeviceId);

            if (networkDevice is not null)
            {
                this.UpdateController(controller, networkDevice);
            }
        }

        // If relocating under a Panel, link the Controller and its Circuits.
        if (panel != null)
        {
            controller.ChangePanel(panel.PanelId);
        }

        // HasChanges covers the panel and device edits made above. Circuits and sensors were
        // already saved inside UpdateCircuit and UpdateSensor, so this early return does not undo
        // them.
        if (!controller.HasChanges)
        {
            return;
        }

        // Otherwise, update the Controller in the database.
        this._controllerRepository.Update(controller);

        // Unlike the circuit and sensor paths, which pass GetPendingEvents(), this passes the
        // controller itself to CollectDomainEvents.
        this._domainEventCollector.CollectDomainEvents(controller);
    }

    /// <summary>
    /// Returns without effect for a null controller. The serial number comes from parsing the
    /// device's ExternalId as an EmbryxId. Every circuit in a snapshot of controller.Circuits then
    /// receives it, and a null Circuits collection skips that step.
    /// </summary>
    private void UpdateController(ControllerBase controller, Entities.Configuration.NetworkDevices.NetworkDeviceBase networkDevice)
    {
        if (controller == null)
        {
            return;
        }

        // Update the NetworkDeviceId and ControllerAddress.
        controller.ChangeNetworkDevice(networkDevice.DeviceId, networkDevice.ExternalId);

        // Fetch the SerialNumber of the new NetworkDevice
        var serialNumber = new EmbryxId(networkDevice.ExternalId).SerialNumber;

        // Replace the SerialNumber of all its Circuits and linked Sensors.
        controller.Circuits?.ToList().ForEach(
            o => this.UpdateCircuit(o, serialNumber));
    }

    /// <summary>
    /// Stamps the serial number on the circuit, its current and ground-current sensors, and each
    /// temperature sensor. Each sensor is saved separately, while the circuit is saved and its
    /// events collected only if its own HasChanges is true.
    /// </summary>
    private void UpdateCircuit(Entities.Configuration.Circuits.CircuitBase circuit, string serialNumber)
    {
        if (circuit == null)
        {
            return;
        }

        circuit.ChangeSerialNumber(serialNumber);

        this.UpdateSensor(circuit.CurrentSensor, serialNumber);
        this.UpdateSensor(circuit.GroundCurrentSensor, serialNumber);

        circuit.TemperatureSensors?.ToList().ForEach(
            o => this.UpdateSensor(o, serialNumber));

        if (!circuit.HasChanges)
        {
            return;
        }

        this._circuitRepository.Update(circuit);

        this._domainEventCollector.Collect(circuit.GetPendingEvents());
    }

    /// <summary>
    /// Null sensors passed in from UpdateCircuit are skipped. If ChangeSerialNumber leaves
    /// HasChanges false, nothing is saved and no events are collected.
    /// </summary>
    private void UpdateSensor(Entities.Configuration.Sensors.SensorBase sensor, string serialNumber)
    {
        if (sensor == null)
        {
            return;
        }

        sensor.ChangeSerialNumber(serialNumber);

        if (!sensor.HasChanges)
        {
            return;
        }

        this._sensorRepository.Update(sensor);

        this._domainEventCollector.Collect(sensor.GetPendingEvents());
    }
}
