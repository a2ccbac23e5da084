/*
 * Links a panel to a network device and pushes that device's identity down through the panel's
 * tree. When the repository does not know the device id, the panel's current device, if it has
 * one, is relocated to the new id instead and the method ends. Otherwise the panel is loaded
 * through both the Genesis panel and the general panel repositories, and each result that exists
 * is walked. Every controller gets the device id and the full external id, and every circuit and
 * its sensors get the serial number taken from that external id. Each entity is saved and its
 * events collected separately, and only when it reports changes.
 */
namespace Galvinia.TraceNetCloud.Domain.Services.Panels;

using System;
using System.Linq;

using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Circuits;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.NetworkDevices;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Sensors;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.NetworkDevices.Definitions;
using Galvinia.TraceNetCloud.Domain.Services.Panels.Definitions;
using Galvinia.TraceNetCloud.Dalrevik.Model;

public class AssignNetworkDeviceToPanelService(
    INetworkDeviceRepository networkDeviceRepository,
    IPanelRepository panelRepository,
    IGenesisPanelRepository genesisPanelRepository,
    IControllerRepository controllerRepository,
    ICircuitRepository circuitRepository,
    ISensorRepository sensorRepository,
    IRelocateNetworkDeviceService relocateNetworkDeviceService,
    IDomainEventCollector domainEventCollector
    ) : IAssignNetworkDeviceToPanelService
{
    private readonly INetworkDeviceRepository _networkDeviceRepository = networkDeviceRepository;
    private readonly IPanelRepository _panelRepository = panelRepository;
    private readonly IGenesisPanelRepository _genesisPanelRepository = genesisPanelRepository;
    private readonly IControllerRepository _controllerRepository = controllerRepository;
    private readonly ICircuitRepository _circuitRepository = circuitRepository;
    private readonly ISensorRepository _sensorRepository = sensorRepository;
    private readonly IRelocateNetworkDeviceService _relocateNetworkDeviceService = relocateNetworkDeviceService;
    private readonly IDomainEventCollector _domainEventCollector = domainEventCollector;

    public void AssignNetworkDevice(Guid panelId, Guid networkDeviceId)
    {
        // An unknown id is handled as the target of a relocation, not as an error, which is why
        // Exists is checked before the device is loaded.
        if (!_networkDeviceRepository.Exists(networkDeviceId))
        {
            PanelBase newPanel = _panelRepository.GetById(panelId, loadChildren: true);
            // A panel that cannot be found is skipped the same way as a panel with no device.
            if(newPanel is not null && newPanel.NetworkDeviceId is not null)
            {
                // Skipped if the panel has no bridge yet, since there is nothing to relocate.
                _relocateNetworkDeviceService.RelocateNetworkDevice(newPanel.NetworkDeviceId!.Value, networkDeviceId);
            }
            return;
        }

        NetworkDeviceBase networkDevice = _networkDeviceRepository.GetById(networkDeviceId, loadChildren: true);

        if (networkDevice is null)
            return;

        // Both repositories are asked for the same id. Either may return null, and each update
        // method ignores a null panel, so the panel is processed by whichever repository yields
        // it.
        var genesisPanel = _genesisPanelRepository.GetById(panelId, loadChildren: true);

        UpdateGenesisPanel(genesisPanel, networkDevice);

        var panel = _panelRepository.GetById(panelId, loadChildren: true);

        UpdatePanel(panel, networkDevice);
    }

    private void UpdateGenesisPanel(GenesisPanel? genesisPanel, NetworkDeviceBase networkDevice)
    {
        if (genesisPanel is null)
            return;

        // ToList copies the controllers so that List.ForEach can be used. The controllers are
        // updated before the panel's own device assignment.
        genesisPanel.Controllers.ToList().ForEach(o =>
        {
            UpdateController(o, networkDevice);
        });

        genesisPanel.AssignNetworkDevice(networkDevice.DeviceId);

        if (!genesisPanel.HasChanges)
            return;

        _genesisPanelRepository.Update(genesisPanel);

        _domainEventCollector.Collect(genesisPanel.GetPendingEvents());
    }

    private void UpdatePanel(PanelBase? panel, NetworkDeviceBase networkDevice)
    {
        if (panel is null)
            return;

        var controllers = panel.Controllers;
        if (controllers is not null)
        {
            controllers.ToList().ForEach(o =>
            {
                UpdateController(o, networkDevice);
            });
        }

        panel.AssignNetworkDevice(networkDevice.DeviceId);

        if (!panel.HasChanges)
            return;

        _panelRepository.Update(panel);

        _domainEventCollector.Collect(panel.GetPendingEvents());
    }

    private void UpdateController(ControllerBase? controller, NetworkDeviceBase networkDevice)
    {
        if (controller is null)
            return;

        // Get the Serial Number portion of the External Id
        string serialNumber = new EmbryxId(networkDevice.ExternalId).SerialNumber;

        var circuits = controller.Circuits;
        if (circuits is not null)
        {
            circuits.ToList().ForEach(o =>
            {
                UpdateCircuit(o, serialNumber);
            });
        }

        controller.ChangeNetworkDevice(networkDevice.DeviceId, networkDevice.ExternalId);

        if (!controller.HasChanges)
            return;

        _controllerRepository.Update(controller);

        _domainEventCollector.Collect(controller.GetPendingEvents());
    }

    private void UpdateCircuit(CircuitBase? circuit, string serialNumber)
    {
        if (circuit is null)
            return;

        // The current and ground-current sensors are single references that may be null.
        // UpdateSensor skips a null, so a circuit without them still has its temperature sensors
        // and serial number updated.
        UpdateSensor(circuit.CurrentSensor, serialNumber);
        UpdateSensor(circuit.GroundCurrentSensor, serialNumber);

        var sensors = circuit.TemperatureSensors;
        if (sensors is not null)
        {
            sensors.ToList().ForEach(o =>
            {
                UpdateSensor(o, serialNumber);
            });
        }

        // The circuit's serial number is set after its sensors have been updated, and the circuit
        // is saved separately from them.
        circuit.ChangeSerialNumber(serialNumber);

        if (!circuit.HasChanges)
            return;

        _circuitRepository.Update(circuit);

        _domainEventCollector.Collect(circuit.GetPendingEvents());
    }

    private void UpdateSensor(SensorBase? sensor, string serialNumber)
    {
        if (sensor is null)
            return;

        sensor.ChangeSerialNumber(serialNumber);

        if (!sensor.HasChanges)
            return;

        _sensorRepository.Update(sensor);

        _domainEventCollector.Collect(sensor.GetPendingEvents());
    }
}
