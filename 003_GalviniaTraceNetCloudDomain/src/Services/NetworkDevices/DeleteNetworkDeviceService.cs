/*
 * Deletes a network device by id and raises a NetworkDeviceDeletedEvent built from the loaded
 * entity, but only when the repository reports that the delete took place.
 */
using Galvinia.TraceNetCloud.Domain.Repositories;
using System;
using Galvinia.TraceNetCloud.Domain.Services.NetworkDevices.Definitions;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Events.NetworkDevices;

namespace Galvinia.TraceNetCloud.Domain.Services.NetworkDevices
{
    public class DeleteNetworkDeviceService : IDeleteNetworkDeviceService
    {
        private readonly INetworkDeviceRepository _networkDeviceRepository;
        private readonly IDomainEventCollector _eventCollector;

        public DeleteNetworkDeviceService(INetworkDeviceRepository networkDeviceRepository, IDomainEventCollector eventCollector)
        {
            _networkDeviceRepository = networkDeviceRepository;
            _eventCollector = eventCollector;
        }

        public void DeleteNetworkDevice(Guid networkDeviceId)
        {
            var networkDevice = _networkDeviceRepository.GetById(networkDeviceId, true);

            // An unknown id is ignored silently: nothing is deleted and no event is collected.
            if (networkDevice == null)
                return;

            // The event is collected only after Delete returns true, so a delete that reports
            // false raises nothing.
            if (_networkDeviceRepository.Delete(networkDevice.DeviceId))
                _eventCollector.Collect(new NetworkDeviceDeletedEvent(networkDevice));
        }
    }
}
