/*
 * Models an nVent panel that accepts NV910 and NV920 controllers and allows up to 512 circuits.
 * Beyond the base class, it adds only CreateNew, which builds an empty panel and raises its
 * creation event.
 */
using System;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Domain.Events.Panels;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

namespace Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels
{
    public class NVentPanel : PanelBase
    {
        public NVentPanel(Guid panelId, string name, Guid bonefishId, IEnumerable<PanelSetting> settings = null, IEnumerable<ControllerBase> controllers = null) 
            : base(panelId, name, bonefishId, settings, controllers)
        {
        }

        public override int MaxCircuits => 512;
        public override DeviceType PanelType => DeviceType.NVentPanel;
        public override IEnumerable<Type> SupportedControllers => new List<Type>
        {
            typeof(NV910),
            typeof(NV920)
        };

        public static NVentPanel CreateNew(Guid panelId, string panelName, Guid bridgeId)
        {
            // The panel starts with no settings or controllers, and the bridge id is passed on as
            // the base class's network device id.
            var device = new NVentPanel(panelId, panelName, bridgeId);
            device.RaiseEvent(new PanelCreatedEvent(device));

            return device;
        }
    }
}
