/*
 * Models a panel that accepts six TC-series controller types and allows up to 72 circuits, while
 * reporting DeviceType.NVentPanel as its panel type. Like the nVent panel, it adds only a factory
 * that raises a generic panel-created event.
 */
using System;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Domain.Events.Controllers;
using Galvinia.TraceNetCloud.Domain.Events.Panels;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels
{
    public class Panel : PanelBase
    {
        public Panel(Guid panelId, string name, Guid bonefishId, IEnumerable<PanelSetting> settings = null, IEnumerable<ControllerBase> controllers = null) 
            : base(panelId, name, bonefishId, settings, controllers)
        {
        }

        public override DeviceType PanelType => DeviceType.NVentPanel;
        public override int MaxCircuits => 72;
        public override IEnumerable<Type> SupportedControllers => new List<Type>
        {
            typeof(TC101),
            typeof(TC202),
            typeof(TC1818),
            typeof(TC1818_SR),
            typeof(TCM2),
            typeof(TCM18)
        };

        public static Panel CreateNew(Guid panelId, string panelName, Guid bridgeId)
        {
            // No settings are seeded here, unlike the NGC-40 factory, which stores a Modbus
            // address. The bridge id becomes the network device id.
            var device = new Panel(panelId, panelName, bridgeId);
            device.RaiseEvent(new PanelCreatedEvent(device));

            return device;
        }
    }
}
