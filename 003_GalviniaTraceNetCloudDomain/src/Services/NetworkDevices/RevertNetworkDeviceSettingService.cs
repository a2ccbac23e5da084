/*
 * Reverts one setting of a network device, found by id, to a given value. It saves the device only
 * when the entity has pending events, then passes those events to the collector. A missing device
 * is logged as an error, with the setting and value, instead of throwing.
 */
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.Logging.Interface;
using System;
using System.Text;
using System.Linq;
using Galvinia.TraceNetCloud.Domain.Services.NetworkDevices.Definitions;
using Galvinia.TraceNetCloud.Core.Domain.Events;

namespace Galvinia.TraceNetCloud.Domain.Services.NetworkDevices
{
    public class RevertNetworkDeviceSettingService : IRevertNetworkDeviceSettingService
    {
        private readonly INetworkDeviceRepository _networkDeviceRepository;
        private readonly ILogHelper _logHelper;
        private readonly IDomainEventCollector _domainEventCollector;

        public RevertNetworkDeviceSettingService(
            INetworkDeviceRepository networkDeviceRepository,
            ILogHelper logHelper,
            IDomainEventCollector domainEventCollector)
        {
            _networkDeviceRepository = networkDeviceRepository;
            _logHelper = logHelper;
            _domainEventCollector = domainEventCollector;
        }

        public void RevertSetting(Guid deviceId, EmbryxNetworkDeviceSetting settingType, object value, string unit)
        {
            var networkDevice = _networkDeviceRepository.GetById(deviceId, true);

            if (networkDevice is null)
            {
                // The logged message is a blank line, a line with the device id, then a line such
                // as "Setting: <type>=5°C", with the value and unit joined directly.
                var error = new StringBuilder($"{Environment.NewLine}No {nameof(networkDevice)} with the given ExternalId exists: {deviceId}");
                error.AppendLine($"{Environment.NewLine}Setting: {settingType}={value}{unit}");
                _logHelper.LogError(error.ToString(), null);
                return;
            }

            // The value is passed as text through ToString, so a null value throws
            // NullReferenceException here. The index passed is always 0.
            networkDevice.RevertSetting(settingType, value.ToString(), 0);

            if (networkDevice.GetPendingEvents().Any())
                _networkDeviceRepository.Update(networkDevice);

            _domainEventCollector.Collect(networkDevice.GetPendingEvents());
        }
    }
}
