/*
 * Plugs the NGC30 device type and an NGC30Panel.CreateNew factory into the creation flow inherited
 * from CreatePanelBase. CreatePanel runs that flow and narrows the result to NGC30Panel.
 */
namespace Galvinia.TraceNetCloud.Domain.Services.Panels;

using System;

using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Circuits;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Sensors;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.Panels.Definitions;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

/// <summary>
/// Handler to create the NGC30 Panel
/// </summary>
public class CreateNGC30PanelService(IPanelBaseDependencies panelBaseDependencies) : CreatePanelBase(panelBaseDependencies), ICreateNGC30PanelService
{
    public override DeviceType PanelType => DeviceType.NGC30Panel;

    public NGC30Panel CreatePanel(Guid panelId, string panelName, Guid bridgeId)
    {
        // The as cast yields null rather than an exception if the flow returns a different panel
        // type. Note that the bridge id comes before the name here.
        return DoCreatePanel(panelId, bridgeId, panelName) as NGC30Panel;
    }

    protected override PanelBase CreateNewPanel(Guid panelId, Guid bridgeId, string panelName)
    {
        // This hook receives the bridge id before the name, but CreateNew wants the name first.
        return NGC30Panel.CreateNew(panelId, panelName, bridgeId);
    }
}
