/*
 * Applies settings to a controller on an NGC40 panel. When its CAN bus address changes, the method
 * moves the controller's single circuit to the matching panel channel. UpdateSettings stores the
 * panel, controller and circuit in instance fields, which the event handlers then read. Those
 * handlers therefore only work during an UpdateSettings call, and one instance should not serve
 * overlapping calls. Pending events are inspected before the controller and the circuit are each
 * saved and their events collected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Circuits;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels;
using Galvinia.TraceNetCloud.Domain.Events.Controllers;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Domain.Services.Controllers
{
    /// <summary>
    /// Service to update a controller's settings.
    /// </summary>
    public class UpdateNgc40ControllerSettingsService : IUpdateNgc40ControllerSettingsService
    {
        private readonly ICircuitRepository               _circuitRepository;
        private readonly IControllerRepository            _controllerRepository;
        private readonly IDomainEventCollector            _eventCollector;
        /// <summary>
        /// Per-call state, overwritten at the start of each UpdateSettings call.
        /// </summary>
        private          Entities.Configuration.Panels.NGC40Panel _ngc40Panel;
        private          ControllerBase                   _htc;
        private          Circuit                          _htcCircuit;

        public UpdateNgc40ControllerSettingsService(
            IControllerRepository controllerRepository,
            ICircuitRepository circuitRepository,
            IDomainEventCollector eventCollector)
        {
            _circuitRepository    = circuitRepository;
            _controllerRepository = controllerRepository;
            _eventCollector       = eventCollector;
        }

        public void UpdateSettings(Entities.Configuration.Panels.NGC40Panel ngc40Panel, Guid htcId, IReadOnlyDictionary<(EmbryxControllerSetting Setting, byte ControllerIndex), UnitValue> settings)
        {
            _ngc40Panel = ngc40Panel;

            _htc        = ngc40Panel.Controllers.Single(controller => controller.ControllerId == htcId);
            // Throws unless the controller has exactly one circuit of type Circuit.
            _htcCircuit = (Circuit)_htc.Circuits.Single();

            // The controller index in each key is ignored; every setting is written with index 0.
            foreach (var ((setting, _), value) in settings)
            {
                _htc.UpdateSetting(setting, value.Value, 0);
            }

            // ToList snapshots the events, so handlers can change the circuit while the list is
            // walked.
            _htc.GetPendingEvents().ToList().ForEach(ProcessEvent);

            _controllerRepository.Update(_htc);
            _eventCollector.Collect(_htc.GetPendingEvents());


            _circuitRepository.Update(_htcCircuit);
            _eventCollector.Collect(_htcCircuit.GetPendingEvents());
        }

        private void ProcessEvent(IDomainEvent domainEvent)
        {
            if (domainEvent is ControllerSettingChangedEvent settingChangedEvent
                && settingChangedEvent.SettingType == EmbryxControllerSetting.CanbusAddress)
            {
                ProcessCanbusChangedEvent(settingChangedEvent);
            }
        }

        private void ProcessCanbusChangedEvent(ControllerSettingChangedEvent settingChangedEvent)
        {
            // Maps each installed device's normalised address to its device index, keeping only
            // addresses above hex 250 (0xFA). Duplicate addresses make ToDictionary throw.
            var panelSettingsByCanbus = _ngc40Panel.Settings
                .Where(setting => setting.Key.Setting == EmbryxPanelSetting.InstalledDevice
                                  && int.Parse(FormatCanbusAddress(setting.Value.CurrentValue), System.Globalization.NumberStyles.HexNumber) > 250)
                .Select(installedDeviceSetting => (DeviceAddress: FormatCanbusAddress(installedDeviceSetting.Value.CurrentValue), DeviceIndex: installedDeviceSetting.Value.DeviceIndex))
                .ToDictionary(o => o.DeviceAddress, o => o.DeviceIndex);

            var htcAddress              = FormatCanbusAddress(settingChangedEvent.NewValue);
            // Throws KeyNotFoundException if the new address is not an installed device. The index
            // is written as two hex digits, so 3 gives "03".
            var htcChannel              = panelSettingsByCanbus[htcAddress].ToString("X2");
            var newCircuitExternalId    = new Galvinia.TraceNetCloud.Dalrevik.Model.EmbryxId(_htcCircuit.ExternalId).ChangeCircuitChannel(htcChannel).ExternalId;
            _htcCircuit.ChangeAddress(newCircuitExternalId);
            // The circuit number becomes the address read as hex: "000001FB" gives 507.
            _htcCircuit.ChangeCircuitNumber(int.Parse(htcAddress, System.Globalization.NumberStyles.HexNumber));

        }

        /// <summary>
        /// Null stays null. Otherwise leading zeros and then a lowercase x are removed, and the
        /// result is padded to 8 digits and upper-cased, so "0x1fb" becomes "000001FB".
        /// </summary>
        private static string FormatCanbusAddress(object value)
        {
            if (value == null)
            {
                return null;
            }
            
            return value.ToString()?.TrimStart('0').TrimStart('x').PadLeft(8, '0').ToUpperInvariant();
        }
    }

}
