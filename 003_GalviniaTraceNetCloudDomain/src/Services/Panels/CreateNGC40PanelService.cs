/*
 * Creates NGC40 panels, which unlike the other panel types carry a Modbus address and a composed
 * external id. CreatePanel stores the address from the creation settings in ModbusAddress before
 * running the shared flow, because CreateNewPanel reads that property while it builds the panel.
 * The external id combines the first eight characters of the bridge's external id, the panel type,
 * the address, and a zero sensor index and circuit channel.
 */
namespace Galvinia.TraceNetCloud.Domain.Services.Panels;

using System;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.Panels.Definitions;
using Galvinia.TraceNetCloud.Dalrevik;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

public class CreateNGC40PanelService(IPanelBaseDependencies panelBaseDependencies, IUpdatePanelSettingsService updatePanelSettingsService) : CreatePanelBase(panelBaseDependencies), ICreateNGC40PanelService
{
    private readonly IPanelBaseDependencies _panelBaseDependencies = panelBaseDependencies;
    private readonly IUpdatePanelSettingsService _updatePanelSettingsService = updatePanelSettingsService;

    protected int ModbusAddress { get; private set; }

    public override DeviceType PanelType => DeviceType.NGC40Panel;

    public NGC40Panel CreatePanel(Guid panelId, string panelName, Guid bridgeId, Dictionary<DeviceCreationSettings, object?> creationSettings)
    {
        // Convert.ToInt32 accepts a boxed number or a numeric string, so "12" and 12L both give
        // 12. A null value gives 0, and a missing key throws KeyNotFoundException.
        ModbusAddress = Convert.ToInt32(creationSettings[DeviceCreationSettings.ModbusAddress]);

        return DoCreatePanel(panelId, bridgeId, panelName) as NGC40Panel;
    }

    protected override PanelBase CreateNewPanel(Guid panelId, Guid bridgeId, string panelName)
    {
        string externalId = EmbryxIdHelper.CreateExternalId(
            _panelBaseDependencies.NetworkDeviceRepository.GetById(bridgeId, loadChildren: true).ExternalId[0..8],     // Only need the Physical Id
            this.PanelType,
            address: ModbusAddress,
            sensorIndex: 0, circuitChannel: 0
        );

        NGC40Panel newPanel = NGC40Panel.CreateNew(panelId, panelName, bridgeId, ModbusAddress);
        // Both the address text and the composed id are added under the ExternalId setting, in
        // that order.
        newPanel.AddSetting(EmbryxPanelSetting.ExternalId, ModbusAddress.ToString());
        newPanel.AddSetting(EmbryxPanelSetting.ExternalId, externalId);

        return newPanel;
    }
}
