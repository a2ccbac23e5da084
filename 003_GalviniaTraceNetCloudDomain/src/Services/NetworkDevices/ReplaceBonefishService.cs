/*
 * Swaps the hardware behind an existing Bonefish by giving it the serial number taken from a new
 * external id, then carries that serial number down to everything attached to it. The walk covers
 * the Genesis panels linked to the device and the controllers linked directly to it. From each
 * controller it goes to the controller's circuits, and from each circuit to its current, ground
 * current and temperature sensors. Every entity is changed first, then saved with its pending
 * events collected only if it reports HasChanges. The Bonefish itself is saved last.
 */
using System;
using System.Linq;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.NetworkDevices;
using Galvinia.TraceNetCloud.Domain.Services.NetworkDevices.Definitions;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Sensors;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Circuits;

namespace Galvinia.TraceNetCloud.Domain.Services.NetworkDevices
{
    public class ReplaceBonefishService : IReplaceBonefishService
    {
        private readonly INetworkDeviceRepository _networkDeviceRepository;
        private readonly IGenesisPanelRepository _genesisPanelRepository;
        private readonly IControllerRepository _controllerRepository;
        private readonly ICircuitRepository _circuitRepository;
        private readonly ISensorRepository _sensorRepository;
        private readonly IDomainEventCollector _domainEventCollector;

        public ReplaceBonefishService(INetworkDeviceRepository networkDeviceRepository, 
            IGenesisPanelRepository genesisPanelRepository,
            IControllerRepository controllerRepository,
            ICircuitRepository circuitRepository,
            ISensorRepository sensorRepository,
            IDomainEventCollector domainEventCollector)
        {
            _networkDeviceRepository = networkDeviceRepository;
            _genesisPanelRepository = genesisPanelRepository;
            _controllerRepository = controllerRepository;
            _circuitRepository = circuitRepository;
            _sensorRepository = sensorRepository;
            _domainEventCollector = domainEventCollector;
        }

        public void Replace(Guid networkDeviceId, string newExternalId)
        {
            var device = _networkDeviceRepository.GetById(networkDeviceId, true);
            // This also covers a null result, since a type pattern never matches null. Any device
            // that is not a Bonefish is left untouched.
            if (device is not Bonefish bonefish)
            {
                return;
            }

            var newSerialNumber = new EmbryxId(newExternalId).SerialNumber;
            bonefish.ChangeSerialNumber(newSerialNumber);
            // A serial number equal to the current one leaves HasChanges false, so nothing
            // downstream is visited or saved.
            if (!bonefish.HasChanges)
                return;

            // ToList materialises the query before the loop, so all linked panels are fetched
            // before any of them is updated.
            _genesisPanelRepository.GetByNetworkDeviceId(networkDeviceId).ToList().ForEach(x =>
            {
                UpdateGenesisPanel(x, bonefish);
            });

            // Controllers bound directly to the device are handled here. A controller reachable
            // both through a panel and directly may be visited twice, and its HasChanges check
            // decides whether the second visit saves anything.
            _controllerRepository.GetByNetworkDeviceId(networkDeviceId, true).ToList().ForEach(x =>
            {
                UpdateController(x, bonefish);
            });

            _networkDeviceRepository.Update(bonefish);
            _domainEventCollector.Collect(bonefish.GetPendingEvents());
        }

        private void UpdateGenesisPanel(GenesisPanel genesisPanel, NetworkDeviceBase networkDevice)
        {
            if (genesisPanel == null)
                return;

            genesisPanel.Controllers.ToList().ForEach(x =>
            {
                UpdateController(x, networkDevice);
            });

            // Assigns the panel to the bonefish's DeviceId after all of the panel's controllers
            // have been handled.
            genesisPanel.AssignNetworkDevice(networkDevice.DeviceId);

            if (!genesisPanel.HasChanges)
                return;

            _genesisPanelRepository.Update(genesisPanel);
            _domainEventCollector.Collect(genesisPanel.GetPendingEvents());
        }

        private void UpdateController(ControllerBase controller, NetworkDeviceBase networkDevice)
        {
            if (controller == null)
                return;

            // The serial number is read from networkDevice.ExternalId at call time, after Replace
            // has already applied the new serial number to the bonefish.
            var serialNumber = new EmbryxId(networkDevice.ExternalId).SerialNumber;

            // A null Circuits collection is skipped through the null-conditional operator.
            // Circuits are updated before their controller, so they are saved first.
            controller.Circuits?.ToList().ForEach(x =>
            {
                UpdateCircuit(x, serialNumber);
            });

            controller.ChangeNetworkDevice(networkDevice.DeviceId, networkDevice.ExternalId);

            if (!controller.HasChanges)
                return;

            _controllerRepository.Update(controller);
            _domainEventCollector.Collect(controller.GetPendingEvents());
        }

        private void UpdateCircuit(CircuitBase circuit, string serialNumber)
        {
            if (circuit == null)
                return;

            // Either single sensor may be null, which UpdateSensor ignores.
            UpdateSensor(circuit.CurrentSensor, serialNumber);
            UpdateSensor(circuit.GroundCurrentSensor, serialNumber);
            circuit.TemperatureSensors?.ToList().ForEach(x =>
            {
                UpdateSensor(x, serialNumber);
            });

            circuit.ChangeSerialNumber(serialNumber);

            if (!circuit.HasChanges)
                return;

            _circuitRepository.Update(circuit);
            _domainEventCollector.Collect(circuit.GetPendingEvents());
        }

        private void UpdateSensor(SensorBase sensor, string serialNumber)
        {
            if (sensor == null)
                return;

            sensor.ChangeSerialNumber(serialNumber);

            if (!sensor.HasChanges)
                return;

            _sensorRepository.Update(sensor);
            _domainEventCollector.Collect(sensor.GetPendingEvents());
        }
    }
}
