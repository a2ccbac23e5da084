/*
 * Creates Genesis Duo panels by supplying CreatePanelBase with the GenesisDuo device type and a
 * factory that calls GenesisDuoPanel.CreateNew.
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

public class CreateGenesisDuoPanelService(IPanelBaseDependencies panelBaseDependencies) : CreatePanelBase(panelBaseDependencies), ICreateGenesisDuoPanelService
{
    public GenesisDuoPanel CreatePanel(Guid panelId, string panelName, Guid bridgeId)
    {
        // The as cast gives null rather than throwing if the created panel is not a
        // GenesisDuoPanel. The bridge id is passed before the name.
        return DoCreatePanel(panelId, bridgeId, panelName) as GenesisDuoPanel;
    }

    public override DeviceType PanelType => DeviceType.GenesisDuo;

    protected override PanelBase CreateNewPanel(Guid panelId, Guid bridgeId, string panelName)
    {
        // The argument order is swapped here: CreateNew expects the name before the bridge id.
        return GenesisDuoPanel.CreateNew(panelId, panelName, bridgeId);
    }
}
