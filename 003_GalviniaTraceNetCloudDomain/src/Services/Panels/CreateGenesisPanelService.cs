/*
 * Creates Genesis panels through the shared CreatePanelBase flow, supplying the GenesisPanel type
 * and a GenesisPanel.CreateNew factory.
 */
namespace Galvinia.TraceNetCloud.Domain.Services.Panels;

using System;

using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.Panels.Definitions;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

public class CreateGenesisPanelService(IPanelBaseDependencies panelBaseDependencies) : CreatePanelBase(panelBaseDependencies), ICreateGenesisPanelService
{
    public GenesisPanel CreatePanel(Guid panelId, string panelName, Guid bridgeId)
    {
        // A result of another panel type comes back as null through the as cast instead of
        // throwing.
        return DoCreatePanel(panelId, bridgeId, panelName) as GenesisPanel;
    }

    public override DeviceType PanelType => DeviceType.GenesisPanel;

    protected override PanelBase CreateNewPanel(Guid panelId, Guid bridgeId, string panelName)
    {
        // CreateNew takes the name before the bridge id.
        return GenesisPanel.CreateNew(panelId, panelName, bridgeId);
    }
}
