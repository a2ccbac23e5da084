/*
 * Applies a batch of setting values to a network device loaded by id. A request is rejected if it
 * would change the gateway id while a site id change is still pending, or the reverse. Otherwise
 * each value is passed to the entity, then the device is saved and its pending events collected.
 */
using System;
using System.Collections.Generic;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.NetworkDevices;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using Galvinia.TraceNetCloud.Domain.Services.NetworkDevices.Definitions;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Repositories;
namespace Galvinia.TraceNetCloud.Domain.Services.NetworkDevices;

public class UpdateNetworkDeviceSettingsService : IUpdateNetworkDeviceSettingsService
{
    private readonly INetworkDeviceRepository _NetworkDeviceRepository;
    private readonly ILogHelper _logHelper;
    private readonly IDomainEventCollector _domainEventCollector;
    
    public UpdateNetworkDeviceSettingsService(INetworkDeviceRepository NetworkDeviceRepository, 
        ILogHelper logHelper,
        IDomainEventCollector domainEventCollector)
    {
        _NetworkDeviceRepository = NetworkDeviceRepository;
        _logHelper = logHelper;
        _domainEventCollector = domainEventCollector;
    }

    public void UpdateSettings(Guid NetworkDeviceId, IReadOnlyDictionary<EmbryxNetworkDeviceSetting, UnitValue> settings)
    {
        var networkDevice = _NetworkDeviceRepository.GetById(NetworkDeviceId);
        
        // A true result means a conflict, raised as NotSupportedException before any setting is
        // applied, so a rejected request changes nothing.
        if (ValidateGateway_GatewayIdSiteIdChange(networkDevice, settings))
        {
            throw new NotSupportedException("The GatewayId and SiteId cannot be modified at the same time.");
        }

        foreach(var (key, value) in settings)
        {
            // Only the Value part of each UnitValue reaches the entity, and settings are applied
            // in the dictionary's enumeration order.
            networkDevice.UpdateSetting(key, value.Value);
        }
        
        _NetworkDeviceRepository.Update(networkDevice);
        _domainEventCollector.Collect(networkDevice.GetPendingEvents());
    }

    private bool ValidateGateway_GatewayIdSiteIdChange(NetworkDeviceBase networkDevice, 
        IReadOnlyDictionary<EmbryxNetworkDeviceSetting, UnitValue> settings)
    {
        if (!settings.ContainsKey(EmbryxNetworkDeviceSetting.GatewayId) && 
            !settings.ContainsKey(EmbryxNetworkDeviceSetting.SiteId))
        {
            return false;
        }
        
        var currentSiteId = networkDevice.Settings[EmbryxNetworkDeviceSetting.SiteId];
        var currentGatewayId = networkDevice.Settings[EmbryxNetworkDeviceSetting.GatewayId];

        // Example: the site id has current value 1 and requested value 2, so a change is pending.
        // A request setting the gateway id to 7 while it is currently 5 returns true, but setting
        // it to 5 passes.
        if (settings.ContainsKey(EmbryxNetworkDeviceSetting.GatewayId) && 
            currentSiteId.CurrentValue != currentSiteId.RequestedValue &&
            currentGatewayId.CurrentValue != settings[EmbryxNetworkDeviceSetting.GatewayId].Value)
        {
            return true;
        }
        
        // This is the mirror case: a new site id is refused while a gateway id change is pending
        // and the new site id differs from the current one.
        if (settings.ContainsKey(EmbryxNetworkDeviceSetting.SiteId) && 
            currentGatewayId.CurrentValue != currentGatewayId.RequestedValue &&
            currentSiteId.CurrentValue != settings[EmbryxNetworkDeviceSetting.SiteId].Value)
        {
            return true;
        }

        // A request carrying both keys passes this check when neither setting has a change
        // pending.
        return false;
    }
}
