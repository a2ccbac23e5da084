/*
 * Moves a network device to a new location, or to no location when newLocationId is null. It then
 * saves the device and collects the events the entity raised.
 */
using Galvinia.TraceNetCloud.Domain.Repositories;
using System;
using Galvinia.TraceNetCloud.Domain.Services.NetworkDevices.Definitions;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Core.Exceptions;

namespace Galvinia.TraceNetCloud.Domain.Services.NetworkDevices
{
    public class RelocateNetworkDeviceService : IRelocateNetworkDeviceService
    {
        private readonly INetworkDeviceRepository _networkDeviceRepository;
        private readonly IDomainEventCollector _domainEventCollector;

        public RelocateNetworkDeviceService(INetworkDeviceRepository networkDeviceRepository, IDomainEventCollector domainEventCollector)
        {
            _networkDeviceRepository = networkDeviceRepository;
            _domainEventCollector = domainEventCollector;
        }

        public void RelocateNetworkDevice(Guid networkDeviceId, Guid? newLocationId)
        {
            var networkDevice = _networkDeviceRepository.GetById(networkDeviceId, true);

            // Unlike deletion, a missing device here is an error rather than a silent no-op.
            if (networkDevice == null)
                throw new EntityNotFoundException("Could not find the specified Network Device");

            networkDevice.Relocate(newLocationId);

            // Update runs without checking HasChanges, so the device is saved even when the
            // location is unchanged. Events are collected after the save.
            _networkDeviceRepository.Update(networkDevice);
            _domainEventCollector.Collect(networkDevice.GetPendingEvents());
        }
    }
}
