/*
 * Adds an HTC3 controller and its one circuit to an existing NGC40 panel. The HardwareId setting
 * is normalised to an eight-digit hex Canbus address that must match an installed-device entry on
 * the panel, and that entry's device index becomes the circuit's slot. Only then does the panel
 * create the controller. The controller is inserted into the repository and the panel's pending
 * events are collected, before ICreateHtc3CircuitService adds the circuit.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Galvinia.TraceNetCloud.Core.Exceptions;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Circuits;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Domain.Interfaces;
using Galvinia.TraceNetCloud.Domain.Services.Circuits.Definitions;
using Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Domain.Services.Controllers.CreateController
{
    public class CreateHtc3Service : CreateControllerBase, ICreateHtc3Service
    {
        /// <summary>
        /// Same dependencies as those passed to the base; used here for the repositories, id
        /// generation and the event collector.
        /// </summary>
        private readonly IControllerBaseDependencies _controllerBaseDependencies;
        private readonly ICreateHtc3CircuitService _createHtc3CircuitService;
        
        public CreateHtc3Service(IControllerBaseDependencies controllerBaseDependencies,
            ICreateHtc3CircuitService createHtc3CircuitService) : base(controllerBaseDependencies)
        {
            _controllerBaseDependencies = controllerBaseDependencies;
            _createHtc3CircuitService = createHtc3CircuitService;
        }

        public void CreateController(Guid controllerId, Guid? panelId, Guid networkDeviceId, string controllerName,
            Dictionary<DeviceCreationSettings, object> creationSettings)
        {
            NGC40Panel ngc40Panel = GetPanel(panelId);
            string canbusAddress = FormatCanbusAddress(creationSettings[DeviceCreationSettings.HardwareId]);
            // Runs before anything is added, so an unmapped address throws with the panel and
            // repository untouched.
            CanbusAddressIsMapped(ngc40Panel, canbusAddress, out var slotNumber);

            CreateHtc3(controllerId, controllerName, ngc40Panel, canbusAddress);

            Guid circuitId = _controllerBaseDependencies.IdentityGenerationService.GenerateNewGuid();
            // The circuit takes the slot from the mapping and the address as a number, e.g.
            // 00001A2B parses to 6699.
            _createHtc3CircuitService.CreateHtc3Circuit(controllerId, circuitId, slotNumber, Int32.Parse(canbusAddress, NumberStyles.HexNumber), DefaultCircuitSettings, controllerName, null, true);
        }

        private static void CanbusAddressIsMapped(NGC40Panel ngc40Panel, string canbusAddress, out byte slotNumber)
        {
            // Keeps only InstalledDevice settings whose hex value exceeds 250 (000000FA is
            // dropped, 000000FB is kept) and maps each formatted address to its DeviceIndex; every
            // InstalledDevice value must parse as hex, and two settings with the same address make
            // ToDictionary throw.
            Dictionary<string, byte> dictionary = ngc40Panel.Settings.Where(setting =>
                    (int)setting.Key.Item1 ==
                    (int)EmbryxPanelSetting.InstalledDevice &&
                    Int32.Parse(FormatCanbusAddress(setting.Value.CurrentValue), NumberStyles.HexNumber) > 250)
                .Select(installedDeviceSetting =>
                    (FormatCanbusAddress(installedDeviceSetting.Value.CurrentValue),
                        installedDeviceSetting.Value.DeviceIndex))
                .ToDictionary(o => o.Item1, o => o.DeviceIndex);
            if(!dictionary.TryGetValue(canbusAddress, out slotNumber))
            {
                throw new TraceNetCloudException("A mapping for Canbus Address " + canbusAddress + " was not found. Refresh and try again.");
            }
        }

        private static string FormatCanbusAddress(object value)
        {
            // Strips leading zeros, then a lowercase x, left-pads to eight digits and upper-cases,
            // so 0x1a2b becomes 00001A2B and 0 becomes 00000000; a null value yields null.
            return value?.ToString()?.TrimStart('0').TrimStart('x').PadLeft(8, '0').ToUpperInvariant();
        }

        public override DeviceType ControllerType => DeviceType.HTC3;

        public override IEnumerable<CircuitSetting> DefaultCircuitSettings => new List<CircuitSetting>();
        
        protected override ControllerBase CreateNewController(Guid controllerId, string externalId, Guid? panelId, Guid networkDeviceId,
            string controllerName)
        {
            // CreateController builds the controller through the panel, so this base factory is
            // not supported and throws if it is reached.
            throw new NotSupportedException();
        }
        
        private NGC40Panel GetPanel(Guid? panelId)
        {
            if (!panelId.HasValue)
            {
                throw new ArgumentNullException(nameof(panelId));
            }
            
            NGC40Panel ngc40Panel = _controllerBaseDependencies.PanelRepository.GetById(panelId.Value, true) as NGC40Panel;

            if (ngc40Panel == null)
            {
                throw new TraceNetCloudException("Panel for new Controller could not be found");
            }

            return ngc40Panel;
        }
        
        private void CreateHtc3(Guid controllerId, string controllerName, NGC40Panel ngc40Panel, string canbusAddress)
        {
            // The panel creates the controller itself, and the Single lookup after it throws
            // unless exactly one controller carries controllerId.
            ngc40Panel.AddNewHtcController(controllerId, controllerName, canbusAddress);

            // Save new controller
            ControllerBase newHtcController = ngc40Panel.Controllers.Single((htc => htc.ControllerId == controllerId));
            _controllerBaseDependencies.ControllerRepository.Insert(newHtcController);

            _controllerBaseDependencies.EventCollector.Collect(ngc40Panel.GetPendingEvents(false));
        }
    }
}
