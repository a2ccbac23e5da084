/*
 * Records whether a network device is available. The device is looked up by external id, and an
 * unknown id returns without doing anything. Otherwise the flag is applied through the entity, the
 * device is saved and its pending events are collected. Unlike the firmware services, the id's
 * form is not checked with EmbryxId.
 */
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Services.NetworkDevices.Definitions;
using Galvinia.TraceNetCloud.Domain.Repositories;
namespace Galvinia.TraceNetCloud.Domain.Services.NetworkDevices;

public class UpdateNetworkDeviceAvailabilityService : IUpdateNetworkDeviceAvailabilityService
{
    private readonly INetworkDeviceRepository _networkDeviceRepository;
    private readonly IDomainEventCollector _eventCollector;
    
    public UpdateNetworkDeviceAvailabilityService(INetworkDeviceRepository networkDeviceRepository, 
        IDomainEventCollector eventCollector)
    {
        _networkDeviceRepository = networkDeviceRepository;
        _eventCollector = eventCollector;
    }
    
    public void UpdateNetworkDeviceAvailability(string externalId, bool isAvailable)
    {
        if (!_networkDeviceRepository.Exists(externalId))
        {
            return;
        }

        var device = _networkDeviceRepository.GetByExternalId(externalId, false);
        device.ChangeAvailability(isAvailable);
        _networkDeviceRepository.Update(device);
        _eventCollector.Collect(device.GetPendingEvents());
    }
}
