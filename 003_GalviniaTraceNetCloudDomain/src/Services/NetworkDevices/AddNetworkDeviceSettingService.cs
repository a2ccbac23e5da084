/*
 * Adds one indexed setting to an existing network device found by its external id, saves the
 * device and hands the device's pending domain events to the collector.
 */
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using Galvinia.TraceNetCloud.Domain.Entities;
using Galvinia.TraceNetCloud.Domain.Services.NetworkDevices.Definitions;
using Galvinia.TraceNetCloud.Core.Domain.Events;

namespace Galvinia.TraceNetCloud.Domain.Services.NetworkDevices
{
    public class AddNetworkDeviceSettingService : IAddNetworkDeviceSettingService
    {
        private readonly INetworkDeviceRepository _networkDeviceRepository;
        private readonly IDomainEventCollector _domainEventCollector;

        public AddNetworkDeviceSettingService(INetworkDeviceRepository circuitRepository, IDomainEventCollector domainEventCollector)
        {
            _networkDeviceRepository = circuitRepository;
            _domainEventCollector = domainEventCollector;
        }

        public void AddSetting(string externalId, (EmbryxNetworkDeviceSetting settingType, UnitValue value, byte index) setting)
        {
            // An unknown external id is ignored silently, with no exception, no save and no
            // events.
            if (!_networkDeviceRepository.Exists(externalId))
                return;

            var networkDevice = _networkDeviceRepository.GetByExternalId(externalId, false);

            // Copies the unit and value from the tuple and attaches the index. For example, index
            // 2 with a value of 5 in some unit gives an IndexedUnitValue holding that unit, 5 and
            // 2.
            var unitValue = new IndexedUnitValue(setting.value.Unit, setting.value.Value, setting.index);

            networkDevice.AddIndexedSetting(setting.settingType, unitValue);

            _networkDeviceRepository.Update(networkDevice);

            _domainEventCollector.Collect(networkDevice.GetPendingEvents());
        }
    }
}
