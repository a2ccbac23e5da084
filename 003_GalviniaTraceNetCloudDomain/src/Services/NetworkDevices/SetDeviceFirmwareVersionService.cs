/*
 * Sets the firmware version string of a network device identified by its external id. An id that
 * EmbryxId does not treat as a network device, or that the repository lacks, makes the call return
 * silently. Otherwise the device is loaded, updated and saved, and its pending events are both
 * collected and written to the trace log.
 */
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Services.NetworkDevices.Definitions;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Dalrevik.Model;
namespace Galvinia.TraceNetCloud.Domain.Services.NetworkDevices;

public class SetDeviceFirmwareVersionService : ISetDeviceFirmwareVersionService
{
    private readonly ILogHelper _logHelper;
    private readonly IDomainEventCollector _domainEventCollector;
    private readonly INetworkDeviceRepository _networkDeviceRepository;
    
    public SetDeviceFirmwareVersionService(
        ILogHelper logHelper,
        IDomainEventCollector domainEventCollector, 
        INetworkDeviceRepository networkDeviceRepository)
    {
        _logHelper = logHelper;
        _domainEventCollector = domainEventCollector;
        _networkDeviceRepository = networkDeviceRepository;
    }
    
    public void SetDeviceFirmwareVersion(string externalId, string firmwareVersion)
    {
        var embryxId = new EmbryxId(externalId);
        // Because of the ||, the repository lookup is skipped whenever the id fails the
        // network-device test.
        if (!embryxId.IsNetworkDevice() || !_networkDeviceRepository.Exists(externalId))
        {
            return;
        }
        
        var device = _networkDeviceRepository.GetByExternalId(externalId);
        device.SetFirmwareVersion(firmwareVersion);
        _networkDeviceRepository.Update(device);
        _domainEventCollector.Collect(device.GetPendingEvents());
        _logHelper.LogTrace(device.GetPendingEvents());
    }
}
