/*
 * A steam panel that accepts only SteamController controllers and circuit numbers up to 500.
 * CreateNew builds one bound to a bridge, with no settings or controllers, and raises a created
 * event.
 */
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Domain.Events.Panels;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels;

public class SteamPanel : PanelBase
{
    public SteamPanel(
        Guid panelId,
        string name,
        Guid? networkDeviceId,
        IEnumerable<PanelSetting>? settings = null,
        IEnumerable<ControllerBase>? controllers = null
    ) : base(panelId, name, networkDeviceId, settings, controllers)
    {
    }

    public override IEnumerable<Type> SupportedControllers => new List<Type>() { typeof(SteamController) };

    public override int MaxCircuits => 500;

    /// <summary>
    /// Unlike RtdPod.CreateNew, this signature takes the bridge id before the panel name, while the
    /// constructor call below still passes the name first.
    /// </summary>
    public static SteamPanel CreateNew(Guid panelId, Guid bridgeId, string panelName)
    {
        SteamPanel panel = new(panelId, panelName, bridgeId);

        // The event is raised after construction, so it carries the fully built panel.
        panel.RaiseEvent(new PanelCreatedEvent(panel));
        return panel;
    }

    public override DeviceType PanelType => DeviceType.SteamPanel;
}
