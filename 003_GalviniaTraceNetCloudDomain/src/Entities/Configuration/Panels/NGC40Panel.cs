/*
 * Models an NGC-40 panel that hosts HTC and HTC3 controller cards. Panel settings are keyed by
 * setting and instance number, and they feed both the external id and the normalised CAN bus
 * address list. Both Add methods reject a clashing CAN bus address before creating a card, storing
 * it and re-raising its pending events on the panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using Galvinia.TraceNetCloud.Core.Exceptions;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Domain.Events.Panels;
using Galvinia.TraceNetCloud.Dalrevik;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels
{
    public class NGC40Panel : PanelBase
    {
        public NGC40Panel(Guid panelId, string name, Guid? networkDeviceId, IEnumerable<PanelSetting> settings = null, IEnumerable<ControllerBase> controllers = null) 
            : base(panelId, name, networkDeviceId, settings, controllers)
        {
        }

        /// <summary>
        /// Reads the instance-0 ExternalId setting and yields an empty string when it is absent
        /// instead of failing.
        /// </summary>
        public string ExternalId => Settings.TryGetValue((EmbryxPanelSetting.ExternalId, 0), out var setting) ? setting.CurrentValue : string.Empty;
        public override DeviceType PanelType => DeviceType.NGC40Panel;
        public override IEnumerable<Type> SupportedControllers => new List<Type>
        {
            typeof(HTC),
            typeof(HTC3)
        };

        public override int MaxCircuits => 80;
        /// <summary>
        /// Each ModbusAddress setting becomes an 8-digit upper-case hex string paired with its
        /// instance number. For example, "0x1a" loses its leading 0, then the x, then any further
        /// zeros to give "1a", which is padded to "0000001a" and upper-cased to "0000001A". An
        /// all-zero value trims to empty and pads to "00000000".
        /// </summary>
        public List<(string modbusAddress, byte instanceNumber)> CanbusAddresses => Settings.Where(setting => setting.Value.Setting == EmbryxPanelSetting.ModbusAddress)
            .Select(setting => (setting.Value.CurrentValue.TrimStart('0').TrimStart('x').TrimStart('0').PadLeft(8, '0').ToUpper(), setting.Key.Item2)).ToList();

        public static NGC40Panel CreateNew(Guid panelId, string panelName, Guid bridgeId, int modbusAddress)
        {
            // The address is stored as upper-case hex of at least two digits, so 26 becomes "1A"
            // and 300 becomes "12C". CanbusAddresses later pads it to eight digits.
            var device = new NGC40Panel(panelId, panelName, bridgeId, new List<PanelSetting>
            {
                new PanelSetting(EmbryxPanelSetting.ModbusAddress, "", modbusAddress.ToString("X2"))
            });
            // The created event is raised only through this factory; the constructor itself raises
            // none.
            device.RaiseEvent(new NGC40PanelCreatedEvent(device));

            return device;
        }

        public void AddNewHtcController(Guid controllerId, string controllerName, string canbusAddress)
        {
            // The given string is compared exactly against the CAN bus address setting of every
            // existing controller of any card type, so an HTC and an HTC3 cannot share an address.
            if (Controllers.Any(controller => controller.Settings.TryGetSingle(pair => pair.Key == EmbryxControllerSetting.CanbusAddress, out var setting) && setting.Value.CurrentValue == canbusAddress))
            {
                throw new TraceNetCloudException($"An HTC card with the given canbusAddress ({canbusAddress}) is already present in the specified NGC-40");
            }

            // The card takes the panel's external id unchanged. Unlike ExternalId, the indexer
            // gives no empty-string fallback, and NetworkDeviceId!.Value throws if the panel has
            // no network device.
            var htcController = HTC.CreateNew(controllerId, Settings[(EmbryxPanelSetting.ExternalId, 0)].CurrentValue, PanelId, NetworkDeviceId!.Value, controllerName, canbusAddress);
            _controllers.Add(htcController);
            // The card's own pending events are re-raised on the panel so they are carried with
            // the panel's events.
            RaiseEvents(htcController.GetPendingEvents(false));
        }

        public void AddNewHtc3Controller(Guid controllerId, string controllerName, string canbusAddress)
        {
            if (Controllers.Any(controller => controller.Settings.TryGetSingle(pair => pair.Key == EmbryxControllerSetting.CanbusAddress, out var setting) && setting.Value.CurrentValue == canbusAddress))
            {
                throw new TraceNetCloudException($"An HTC3 card with the given canbusAddress ({canbusAddress}) is already present in the specified NGC-40");
            }

            // An HTC3 card gets an id derived from the panel's id, with its context replaced by
            // the HTC3 context written as two hex digits.
            var htc3ExternalId = new EmbryxId(Settings[(EmbryxPanelSetting.ExternalId, 0)].CurrentValue).ChangeContext(((int)EmbryxEnums.Contexts.HTC3).ToString("X2")).ExternalId;
            var htc3Controller = HTC3.CreateNew(controllerId, htc3ExternalId, PanelId, NetworkDeviceId!.Value, controllerName, canbusAddress);
            _controllers.Add(htc3Controller);
            RaiseEvents(htc3Controller.GetPendingEvents(false));
        }
    }
}
