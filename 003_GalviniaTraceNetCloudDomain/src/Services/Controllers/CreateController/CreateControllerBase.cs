/*
 * Creates a controller entity on a network device, optionally attached to a panel, and then
 * creates its circuits. Subclasses supply the device type, the default circuit settings and the
 * entity factory. Both DoCreateController overloads funnel into DoCreateControllerWithLimiters,
 * which validates the address, generates the external id, derives a default name and checks the
 * panel's circuit range. It then inserts the controller and collects its pending events. Circuits
 * are created only after that insert, and can optionally be linked to limiter controllers and
 * given preset ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Core.Exceptions;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Circuits;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.Circuits.Definitions;
using Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions;
using Galvinia.TraceNetCloud.Domain.Services.Definitions;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.TraceNetCloud.Domain.Services.Controllers.CreateController
{
    public abstract class CreateControllerBase
    {
        /// <summary>
        /// Upper bound of the accepted address range 1..255 that ValidateOrTransformAddress
        /// enforces.
        /// </summary>
        private const int MaxModbusAddress = 255;

        private readonly IIdentityGenerationService _identityGenerationService;
        private readonly IExternalIdGeneratorService _externalIdGeneratorService;
        private readonly IPanelRepository _panelRepository;
        private readonly IControllerRepository _controllerRepository;
        private readonly ICreateCircuitService _createCircuitService;
        private readonly IDomainEventCollector _eventCollector;

        /// <summary>
        /// Used to generate the external id and to build the default name when the panel is null.
        /// </summary>
        public abstract
            DeviceType
            ControllerType { get; }

        /// <summary>
        /// Passed unchanged to every circuit that CreateControllerCircuits creates.
        /// </summary>
        public abstract
            IEnumerable<CircuitSetting>
            DefaultCircuitSettings { get; }

        /// <summary>
        /// Receives the generated external id and the resolved name; the panel id is null when no
        /// panel was found.
        /// </summary>
        protected abstract
            ControllerBase
            CreateNewController(Guid controllerId, string
                    externalId,
                Guid? panelId, Guid networkDeviceId, string controllerName);

        protected CreateControllerBase(IControllerBaseDependencies controllerBaseDependencies)
        {
            _identityGenerationService =
                controllerBaseDependencies.IdentityGenerationService;
            _externalIdGeneratorService =
                controllerBaseDependencies.ExternalIdGeneratorService;
            _panelRepository = controllerBaseDependencies.PanelRepository;
            _controllerRepository = controllerBaseDependencies.ControllerRepository;
            _createCircuitService = controllerBaseDependencies.CreateCircuitService;
            _eventCollector = controllerBaseDependencies.EventCollector;
        }

        /// <summary>
        /// Returns null instead of throwing when no id is given or the panel does not exist, so the
        /// caller carries on without a panel.
        /// </summary>
        protected
            PanelBase
            GetPanelById(Guid? panelId)
        {
            return panelId.HasValue && _panelRepository.Exists(panelId.Value)
                ? _panelRepository.GetById(
                    panelId.Value)
                : null;
        }

        protected virtual ControllerBase DoCreateController(Guid controllerId,
            Guid? panelId,
            Guid networkDeviceId,
            string controllerName, int address, int? startingCircuitNumber = null, int? numberOfCircuits = null,
            bool createCircuits = true, Dictionary<int, Guid> circuitIds = null)
        {
            var panel = GetPanelById(panelId);

            // An empty limiter array means no circuit gets a linked limiter.
            return DoCreateControllerWithLimiters(controllerId, panel, networkDeviceId,
                new ControllerBase[]{},
                controllerName, address, startingCircuitNumber,
                numberOfCircuits, createCircuits, circuitIds);
        }

        protected virtual ControllerBase DoCreateController(Guid controllerId,
            PanelBase panel,
            Guid networkDeviceId,
            string controllerName, 
            int address, 
            int? startingCircuitNumber = null, 
            int? numberOfCircuits = null,
            bool createCircuits = true, 
            Dictionary<int, Guid> circuitIds = null)
        {
            return DoCreateControllerWithLimiters(controllerId, panel, networkDeviceId,
                new ControllerBase[] { },
                controllerName, address, startingCircuitNumber,
                numberOfCircuits, createCircuits, circuitIds);
        }

        protected virtual ControllerBase DoCreateControllerWithLimiters(Guid controllerId,
            PanelBase panel, 
            Guid networkDeviceId, 
            ControllerBase[] limiters, 
            string controllerName,
            int address,
            int? startingCircuitNumber, 
            int? numberOfCircuits = null,
            bool createCircuits = true, 
            Dictionary<int, Guid> circuitIds = null)
        {
            // Runs first, so an out-of-range or already used address throws before any id is
            // generated or anything is stored.
            address = ValidateOrTransformAddress(networkDeviceId, panel?.PanelId, address);

            var generatedId = _externalIdGeneratorService.GenerateControllerId(networkDeviceId, ControllerType, address);

            // Parsed only to read SerialNumber and Address for the default name.
            var embryxId = new EmbryxId(generatedId);

            if (controllerName == null)
            {
                // Without a panel the name is type-serial-address. With a panel that already holds
                // 2 controllers it is "<panel name>-3", because the count is taken before this
                // controller is added.
                controllerName = panel == null
                    ? $"{ControllerType}-{embryxId.SerialNumber}-{embryxId.Address}"
                    : $"{panel.Name}-{panel.Controllers.Count() + 1}";
            }

            var controller = CreateNewController(controllerId, generatedId,
                panel?.PanelId, networkDeviceId, controllerName);

            panel?.TestAddController(controller);


            // Controller-local circuit numbers start at 1: numberOfCircuits 4 gives 1,2,3,4, and
            // without a count the list runs to controller.MaxCircuits.
            var circuitList = numberOfCircuits.HasValue ? Enumerable.Range(1, numberOfCircuits.Value).ToList() : Enumerable.Range(1, controller.MaxCircuits).ToList();

            if (startingCircuitNumber == null)
            {
                // Defaults to one past the highest panel circuit number, so panel circuits 1..8
                // give 9. With no panel, or a panel without circuits, it defaults to 1.
                startingCircuitNumber = panel == null || !panel.Circuits.Any()
                    ? 1
                    : panel.Circuits.Max(c => c.CircuitNumber) + 1;
            }

            // This zero-based offset turns local numbers into panel numbers: a start of 9 gives
            // index 8, so local circuit 1 becomes panel circuit 9.
            var startingCircuitIndex = startingCircuitNumber.Value - 1;

            if (panel != null)
            {
                // The range check uses MaxCircuits, not the length of circuitList, so a smaller
                // numberOfCircuits is still checked against the full controller size.
                ValidatePanelStartingCircuitNumber(panel.PanelId, circuitList, startingCircuitIndex,
                    controller.MaxCircuits);
            }

            // The controller is stored and its events collected before any circuit is created for
            // it.
            _controllerRepository.Insert(controller);
            _eventCollector.Collect(controller.GetPendingEvents());

            if (createCircuits)
            {
                CreateControllerCircuits(controller, circuitList, startingCircuitIndex, limiters, circuitIds);
            }

            return controller;
        }

        protected Guid GetNewId()
        {
            return _identityGenerationService.GenerateNewGuid();
        }

        protected virtual void CreateControllerCircuits(ControllerBase controller, 
            List<int> circuitList, 
            int startingCircuitIndex,
            ControllerBase[] limiters,
            Dictionary<int, Guid> circuitIds = null)
        {
            // Reuses a caller-supplied id keyed by panel-level circuit number when one exists,
            // otherwise generates a new Guid.
            Guid GetCircuitId(int circuitNumber)
            {
                if (circuitIds?.ContainsKey(circuitNumber) ?? false)
                {
                    return circuitIds[circuitNumber];
                }

                return _identityGenerationService.GenerateNewGuid();
            }

            // Limiters are handed out in array order, one per circuit; circuits after the last
            // limiter get null.
            var limiterCounter = 0;

            foreach (var circuitNumber in circuitList)
            {
                // Panel-level number: start index 8 plus local circuit 1 gives 9.
                var circuitNumberXml = startingCircuitIndex + circuitNumber;
                var circuitId        = GetCircuitId(circuitNumberXml);

                // Keeps the controller name up to and including its last hyphen, or nothing if it
                // has none, and appends the CKT number and SPARE suffix.
                var displayName = string.Concat(controller.Name.Substring(0, controller.Name.LastIndexOf('-') + 1), $"-CKT{circuitNumberXml}-SPARE");

                var linkedLimiter = limiters.Length > limiterCounter ?
                    limiters[limiterCounter++]
                    : null;
            
                // Passes both the controller-local number and the panel-level number, so each
                // circuit can be addressed in either scheme.
                _createCircuitService.CreateCircuit(controller.ControllerId, circuitId, circuitNumber,
                    circuitNumberXml, DefaultCircuitSettings, DeviceType.Circuit, displayName, null, true, linkedLimiter);
            }
        }

        /// <summary>
        /// Virtual so subclasses can map the address; the base version returns it unchanged after
        /// both checks pass.
        /// </summary>
        protected virtual int ValidateOrTransformAddress(Guid networkDeviceId, Guid? panelId, int address)
        {
            // Rejects 0, negatives and anything above 255, and attaches the device, panel and
            // address to the exception data for the caller.
            if (address <= 0 || address > MaxModbusAddress)
                throw new TraceNetCloudValidationException(
                        $"Invalid Modbus address: {address}. Valid addresses are 1-{MaxModbusAddress}")
                {
                    Data =
                    {
                        { "NetworkDeviceId", networkDeviceId },
                        { "PanelId", panelId },
                        { "Address", address }
                    }
                };
            
            
            // This check ignores controller type, so two controllers of different types cannot
            // share an address on one bridge.
            if (CheckAddressOnExistingController(networkDeviceId, address))
            {
                throw new TraceNetCloudValidationException(
                        $"The specified Canbus/Modbus Address ({address}) is already in use on this Bridge.")
                {
                    Data =
                    {
                        { "NetworkDeviceId", networkDeviceId },
                        { "PanelId", panelId },
                        { "Address", address }
                    }
                };
            }

            return address;
        }

        /// <summary>
        /// An existing controller matches when the address in its external id equals the two-digit
        /// uppercase hex form of address, so 10 is compared as "0A".
        /// </summary>
        protected bool CheckAddressOnExistingController(Guid networkDeviceId, int address)
        {
            return _controllerRepository.GetByNetworkDeviceId(networkDeviceId, false)
                .Any(o => new EmbryxId(o.ExternalId).Address == address.ToString("X2"));
        }

        /// <summary>
        /// Same match as the overload above, but only against controllers of the given type.
        /// </summary>
        protected bool CheckAddressOnExistingController(Guid networkDeviceId, int address,DeviceType controllerType)
        {
            return _controllerRepository.GetByNetworkDeviceId(networkDeviceId,false)
                .Any(o => o.ControllerType.Equals(controllerType) && new EmbryxId(o.ExternalId).Address == address.ToString("X2"));
        }

        /// <summary>
        /// Reloads the panel from the repository and ignores circuits numbered 0. For example, 10
        /// circuits at start index 8 take panel numbers 9..18, which fails if any is taken or
        /// panel.MaxCircuits is below 18.
        /// </summary>
        protected virtual void ValidatePanelStartingCircuitNumber(Guid panelId, IEnumerable<int> circuitList,
            int startingCircuitIndex, int controllerCircuitCount)
        {
            var panel = _panelRepository.GetById(panelId);

            var existingPanelCircuitNumbers = panel.Controllers.SelectMany(c => c.Circuits
                .Where(a => a.CircuitNumber != 0).Select(d => d.CircuitNumber));

            if (circuitList.Any(circuit => existingPanelCircuitNumbers.Contains(circuit + startingCircuitIndex)) ||
                controllerCircuitCount + startingCircuitIndex > panel.MaxCircuits)
            {
                throw new TraceNetCloudValidationException(
                    $"The proposed circuit number range ({startingCircuitIndex + 1} - {controllerCircuitCount + startingCircuitIndex}) conflicts with existing circuits on this Panel or is out of range (1 - {panel.MaxCircuits}).");
            }
        }
    }
}
