/*
 * Creates Accutron panels by filling in the two hooks of CreatePanelBase: the device type, and a
 * factory that calls AccutronPanel.CreateNew with the given id, name and bridge.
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

public class CreateAccutronPanelService(IPanelBaseDependencies panelBaseDependencies) : CreatePanelBase(panelBaseDependencies), ICreateAccutronPanelService
{
    public override DeviceType PanelType => DeviceType.AccutronPanel;

    public AccutronPanel CreatePanel(Guid panelId, string panelName, Guid bridgeId)
    {
        // The as cast gives null rather than throwing if DoCreatePanel returns a panel of another
        // type. DoCreatePanel takes the bridge id before the name.
        return DoCreatePanel(panelId, bridgeId, panelName) as AccutronPanel;
    }

    protected override PanelBase CreateNewPanel(Guid panelId, Guid bridgeId, string panelName)
    {
        // CreateNew takes the name before the bridge id, the reverse of this hook's parameter
        // order.
        return AccutronPanel.CreateNew(panelId, panelName, bridgeId);
    }
}
