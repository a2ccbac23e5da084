/*
 * Sets the firmware date of a network device identified by its external id. An id that EmbryxId
 * does not classify as a network device, or that the repository does not hold, is ignored without
 * error. Otherwise the device is loaded, updated and saved, and its pending events are collected
 * and also written to the trace log.
 */
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Services.NetworkDevices.Definitions;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Dalrevik.Model;
namespace Galvinia.TraceNetCloud.Domain.Services.NetworkDevices;

public class SetDeviceFirmwareDateService : ISetDeviceFirmwareDateService
{
    private readonly ILogHelper _logHelper;
    private readonly IDomainEventCollector _domainEventCollector;
    private readonly INetworkDeviceRepository _networkDeviceRepository;
    
    public SetDeviceFirmwareDateService(
        ILogHelper logHelper,
        IDomainEventCollector domainEventCollector,
        INetworkDeviceRepository networkDeviceRepository)
    {
        _logHelper = logHelper;
        _domainEventCollector = domainEventCollector;
        _networkDeviceRepository = networkDeviceRepository;
    }
    
    public void SetDeviceFirmwareDate(string externalId, DateTimeOffset firmwareDate)
    {
        var embryxId = new EmbryxId(externalId);
        // The two checks are joined by ||, so the repository's Exists runs only when the id parses
        // as a network device.
        if (!embryxId.IsNetworkDevice() || !_networkDeviceRepository.Exists(externalId))
        {
            return;
        }
        
        var device = _networkDeviceRepository.GetByExternalId(externalId);
        device.SetFirmwareDate(firmwareDate);
        _networkDeviceRepository.Update(device);
        _domainEventCollector.Collect(device.GetPendingEvents());
        // Trace logging comes after collection and reads the device's pending events a second
        // time.
        _logHelper.LogTrace(device.GetPendingEvents());
    }
}
