/*
 * Sets the firmware completion date on a network device found by external id, saves the device and
 * collects the events the change left pending.
 */
using System;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.Firmware.Definitions;

namespace Galvinia.TraceNetCloud.Domain.Services.Firmware
{
    public class UpdateFirmwareCompletionService : IUpdateFirmwareCompletionService
    {
        
        private readonly ILogHelper _logHelper;
        private readonly INetworkDeviceRepository _networkDeviceRepository;
        private readonly IDomainEventCollector _domainEventCollector;

        public UpdateFirmwareCompletionService(ILogHelper logHelper, INetworkDeviceRepository networkDeviceRepository,
            IDomainEventCollector domainEventCollector)
        {
            _logHelper = logHelper;
            _networkDeviceRepository = networkDeviceRepository;
            _domainEventCollector = domainEventCollector;
        }


        public void UpdateCompletionDate(string externalId, DateTimeOffset completionDate)
        {
            // The device is loaded with its complete firmware record, which the change below
            // rewrites before the update saves it.
            var networkDevice = _networkDeviceRepository.GetByExternalId(externalId, withCompleteFirmware: true);
            // The entity call runs before Update, so both the saved state and the pending events
            // collected afterwards reflect the new date.
            networkDevice.UpdateFirmwareCompletionDate(completionDate);
            _networkDeviceRepository.Update(networkDevice);
            // Events are read after Update, so collection follows persistence, the same order the
            // other services here use.
            _domainEventCollector.Collect(networkDevice.GetPendingEvents());
        }
    }
}
