/*
 * An RTD pod panel that accepts only DTM controllers and circuit numbers up to 500. CreateNew
 * builds one assigned to a bridge, with no settings or controllers, and raises a created event.
 */
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Domain.Events.Panels;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels;

public class RtdPod : PanelBase
{
    public RtdPod(
        Guid panelId,
        string name,
        Guid? networkDeviceId,
        IEnumerable<PanelSetting>? settings = null,
        IEnumerable<ControllerBase>? controllers = null
    ) : base(panelId, name, networkDeviceId, settings, controllers)
    {
    }

    /// <summary>
    /// A new list is built on every read. The base constructor reads it before this constructor's
    /// body runs, which works because it touches no instance fields.
    /// </summary>
    public override IEnumerable<Type> SupportedControllers => new List<Type>() { typeof(DTM) };

    public override int MaxCircuits => 500;

    public static RtdPod CreateNew(Guid panelId, string panelName, Guid bridgeId)
    {
        RtdPod panel = new(panelId, panelName, bridgeId);

        panel.RaiseEvent(new PanelCreatedEvent(panel));
        return panel;
    }

    public override DeviceType PanelType => DeviceType.RtdPod;
}
