/*
 * Event for a requested change to one setting on a network device. It records the device identity,
 * the setting type, its current and requested values as strings, the unit the old value is
 * expressed in and a device index. ToSettingChangeMessage turns these into an anonymous notice
 * object whose property names match the one built by the setting-changed event, so consumers can
 * handle both alike.
 */
using Galvinia.TraceNetCloud.Domain.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;

namespace Galvinia.TraceNetCloud.Domain.Events.NetworkDevices
{
    public class NetworkDeviceSettingChangeRequestedEvent : DomainEventBase<NetworkDeviceSettingChangeRequestedEvent>, ICreateSettingChangeMessage
    {
        public NetworkDeviceSettingChangeRequestedEvent(Guid networkDeviceId, string networkDeviceName, string deviceType, string externalId, EmbryxNetworkDeviceSetting settingType, string currentValue, string requestedValue, string oldSettingUnit, byte deviceIndex)
        {
            NetworkDeviceId = networkDeviceId;
            NetworkDeviceName = networkDeviceName;
            DeviceType = deviceType;
            ExternalId = externalId;
            SettingType = settingType;
            CurrentValue = currentValue;
            RequestedValue = requestedValue;
            OldSettingUnit = oldSettingUnit;
            DeviceIndex = deviceIndex;
        }

        public Guid NetworkDeviceId { get; }
        public string NetworkDeviceName { get; }
        public string DeviceType { get; }
        public string ExternalId { get; }
        public EmbryxNetworkDeviceSetting SettingType { get; }
        public string CurrentValue { get; }
        public string RequestedValue { get; }
        public string OldSettingUnit { get; }
        /// <summary>
        /// Kept on the event, but ToSettingChangeMessage does not include it.
        /// </summary>
        public byte DeviceIndex { get; }

        /// <summary>
        /// Builds the same notice shape as the changed event so that both can be shown the same
        /// way.
        /// </summary>
        public object ToSettingChangeMessage()
        {
            // Anonymous type: the property names here are the shape consumers read, and they must
            // stay in step with the changed event. The enum's ToString gives its member name, or
            // the number for an undefined value. The unit is passed through the ToDisplayUnit
            // extension. CurrentValue and RequestedValue are passed through as given, so a request
            // to move a setting from 20 to 25 reads 20 and 25.
            return new
            {
                DeviceId = NetworkDeviceId,
                DeviceName = NetworkDeviceName,
                DeviceType,
                ExternalId,
                SettingType = SettingType.ToString(),
                Unit = OldSettingUnit.ToDisplayUnit(),
                CurrentValue,
                RequestedValue
            };
        }
    }
}
