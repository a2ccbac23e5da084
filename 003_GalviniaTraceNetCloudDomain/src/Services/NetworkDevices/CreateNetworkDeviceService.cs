/*
 * Creates the three kinds of network device (Swordfish, Bonefish and virtual bridge), inserts each
 * through the repository and passes the new entity's pending events to the collector. Swordfish
 * and Bonefish creation is skipped when a device with the same external id already exists. The
 * virtual bridge path builds its own external id from the next free serial number instead.
 * Swordfish devices start with a fixed set of default settings, and only the message broker
 * address among them carries a value, chosen once when the service is constructed.
 */
using System;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Core.Utilities;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.NetworkDevices;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Domain.Helpers;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.NetworkDevices.Definitions;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using Galvinia.TraceNetCloud.Dalrevik;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Core.Domain.Events;

namespace Galvinia.TraceNetCloud.Domain.Services.NetworkDevices
{
    public class CreateNetworkDeviceService : ICreateNetworkDeviceService
    {
        private readonly INetworkDeviceRepository _networkDeviceRepository;
        private readonly IDomainEventCollector _domainEventCollector;
        private readonly string _messageBrokerServerIpAddress;

        public CreateNetworkDeviceService(
            INetworkDeviceRepository networkDeviceRepository,
            IDomainEventCollector domainEventCollector,
            IGenesisServerSettingsProvider genesisServerSettingsProvider)
        {
            _networkDeviceRepository = networkDeviceRepository;
            _domainEventCollector = domainEventCollector;
            // The address is resolved once here, so it stays fixed for the life of this service
            // instance.
            _messageBrokerServerIpAddress = GetMessageBrokerServerIpAddress(genesisServerSettingsProvider);
        }

        /// <summary>
        /// Prefers the configured message broker host name and falls back to the machine's local IP
        /// address.
        /// </summary>
        private static string GetMessageBrokerServerIpAddress(IGenesisServerSettingsProvider genesisServerSettingsProvider)
        {
            string preferredMessageBroker = genesisServerSettingsProvider.GetAppSettings().MessageBrokerSettings.HostName;
            ServerUtilities.TryGetLocalIpAddress(out string localIpAddress);

            // For example, a HostName of "broker01" is returned as is, while an empty, null or
            // "localhost" host name yields whatever address TryGetLocalIpAddress reported.
            if (!string.IsNullOrEmpty(preferredMessageBroker) && preferredMessageBroker != "localhost")
                return preferredMessageBroker;

            return localIpAddress;
        }

        public void CreateSwordfish(Guid swordfishId, string externalId, string name, Guid? locationId)
        {
            // A duplicate external id is ignored silently, so calling this twice with the same id
            // creates one device.
            if (_networkDeviceRepository.Exists(externalId))
                return;

            // Without a name, the default is "SF-" plus the first eight characters of externalId,
            // so "0A1B2C3D4E5F" gives "SF-0A1B2C3D". In that case externalId needs at least eight
            // characters, or Substring throws ArgumentOutOfRangeException.
            var newSwordfish = Swordfish.CreateNew(
                swordfishId,
                name ?? $"SF-{externalId.Substring(0, 8)}",
                externalId, 
                locationId, 
                DefaultGatewaySettings);

            _networkDeviceRepository.Insert(newSwordfish);

            _domainEventCollector.Collect(newSwordfish.GetPendingEvents());
        }

        public void CreateBonefish(Guid bonefishId, string externalId, string name, Guid? locationId)
        {
            if (_networkDeviceRepository.Exists( externalId))
                return;

            // Ids recognised by EmbryxIdHelper.IsDuoBridgeId get the "GenesisDuo" prefix and all
            // others get "BF", so a null name becomes, for example, "BF-0A1B2C3D".
            string namePrefix = EmbryxIdHelper.IsDuoBridgeId(externalId) ? "GenesisDuo" : "BF";

            var newBonefish = Bonefish.CreateNew(
                bonefishId,
                name ?? $"{namePrefix}-{externalId.Substring(0, 8)}",
                externalId,
                locationId);

            _networkDeviceRepository.Insert(newBonefish);

            _domainEventCollector.Collect(newBonefish.GetPendingEvents());
        }

        public void CreateVirtualBridge(Guid bonefishId, string externalId, string name, Guid? locationId)
        {
            // No existence check is made on this path. The next serial number is derived from the
            // existing virtual serial numbers under the virtual bridge prefix. The external id is
            // then assembled from the prefix, that serial number and eight trailing zeros,
            // replacing the externalId argument.
            var newSerialNumber = VirtualBridgeHelper.GetNewSerialNumber(_networkDeviceRepository.GetExistingVirtualSerialNumber(VirtualBridge.VirtualBridgePrefix));
            externalId = VirtualBridge.VirtualBridgePrefix + newSerialNumber + "00000000";
            var nameSuffix = "VBF";
            // For example, a bonefishId starting "3f2a" gives the name "VirtualBridge - VBF-3F2A".
            var nameToAssign = "VirtualBridge - " + nameSuffix + "-" + bonefishId.ToString().Substring(0, 4).ToUpper();
            var newBonefish = VirtualBridge.CreateNew(
                bonefishId,
                nameToAssign ?? $"{nameSuffix}-{externalId.Substring(0, 8)}",
                externalId,
                locationId);

            _networkDeviceRepository.Insert(newBonefish);

            _domainEventCollector.Collect(newBonefish.GetPendingEvents());
        }

        /// <summary>
        /// Builds a new list on every read, so each Swordfish gets its own setting instances. Only
        /// MqttIp (the message broker address) gets a non-empty value.
        /// </summary>
        private IEnumerable<NetworkDeviceSetting> DefaultGatewaySettings => new List<NetworkDeviceSetting>
        {
            new NetworkDeviceSetting(EmbryxNetworkDeviceSetting.Password, "", ""),
            new NetworkDeviceSetting(EmbryxNetworkDeviceSetting.ConfirmPassword, "", ""),
            new NetworkDeviceSetting(EmbryxNetworkDeviceSetting.CellPhoneNumber, "", ""),
            new NetworkDeviceSetting(EmbryxNetworkDeviceSetting.FirmwareVersion, "", ""),
            new NetworkDeviceSetting(EmbryxNetworkDeviceSetting.HardwareVersion, "", ""),
            new NetworkDeviceSetting(EmbryxNetworkDeviceSetting.PcbRevision, "", ""),
            new NetworkDeviceSetting(EmbryxNetworkDeviceSetting.Id1, "", ""),
            new NetworkDeviceSetting(EmbryxNetworkDeviceSetting.Id2, "", ""),
            new NetworkDeviceSetting(EmbryxNetworkDeviceSetting.Id3, "", ""),
            new NetworkDeviceSetting(EmbryxNetworkDeviceSetting.Id4, "", ""),
            new NetworkDeviceSetting(EmbryxNetworkDeviceSetting.Id5, "", ""),
            new NetworkDeviceSetting(EmbryxNetworkDeviceSetting.Id6, "", ""),
            new NetworkDeviceSetting(EmbryxNetworkDeviceSetting.SmartMeshMacAddress, "", ""),
            new NetworkDeviceSetting(EmbryxNetworkDeviceSetting.MqttIp, "", _messageBrokerServerIpAddress),
            new NetworkDeviceSetting(EmbryxNetworkDeviceSetting.SmsCenter, "", ""),
        };
    }
}
