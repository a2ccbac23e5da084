namespace Galvinia.TraceNetCloud.Domain.Services.Panels;

using System;

using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Circuits;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Sensors;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.Panels.Definitions;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

/// <summary>
/// Creation flow lives in CreatePanelBase; this type only supplies the NVent type and factory.
/// </summary>
public class CreateNVentPanelService(IPanelBaseDependencies panelBaseDependencies) : CreatePanelBase(panelBaseDependencies), ICreateNVentPanelService
{
    public NVentPanel CreatePanel(Guid panelId, string panelName, Guid bridgeId)
    {
        // The as cast gives null when the base returns a panel that is not an NVentPanel.
        return DoCreatePanel(panelId, bridgeId, panelName) as NVentPanel;
    }

    public override DeviceType PanelType => DeviceType.NVentPanel;

    protected override PanelBase CreateNewPanel(Guid panelId, Guid bridgeId, string panelName)
    {
        // The factory takes the name before the bridge id, the reverse of this override.
        return NVentPanel.CreateNew(panelId, panelName, bridgeId);
    }
}
