/*
 * Event for an applied change to one setting on a network device. It holds the device identity,
 * the setting type, old and new values and a unit typed as object, plus a device index.
 * ToSettingChangeMessage builds a notice with the same property names as the change-requested
 * event, so a request and its outcome can be handled by one consumer path.
 */
using Galvinia.TraceNetCloud.Domain.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;

namespace Galvinia.TraceNetCloud.Domain.Events.NetworkDevices
{
    public class NetworkDeviceSettingChangedEvent : DomainEventBase<NetworkDeviceSettingChangedEvent>, ICreateSettingChangeMessage
    {
        public NetworkDeviceSettingChangedEvent(Guid networkDeviceId, string networkDeviceName, string deviceType, string externalId, EmbryxNetworkDeviceSetting settingType, object oldValue, object newValue, object unit, byte deviceIndex)
        {
            NetworkDeviceId = networkDeviceId;
            NetworkDeviceName = networkDeviceName;
            DeviceType = deviceType;
            ExternalId = externalId;
            SettingType = settingType;
            OldValue = oldValue;
            NewValue = newValue;
            Unit = unit;
            DeviceIndex = deviceIndex;
        }

        public Guid NetworkDeviceId { get; }
        public string NetworkDeviceName { get; }
        public string DeviceType { get; }
        public string ExternalId { get; }
        public EmbryxNetworkDeviceSetting SettingType { get; }
        public object OldValue { get; }
        public object NewValue { get; }

        /// <summary>
        /// Typed as object and turned into text with ToString when the message is built, so a null
        /// unit throws NullReferenceException there.
        /// </summary>
        public object Unit { get; }
        public byte DeviceIndex { get; }

        /// <summary>
        /// Builds the user-facing change notice. The setting type goes out as its enum name, and
        /// the unit goes out as its display form. Both values carry NewValue, as the change is applied.
        /// </summary>
        public object ToSettingChangeMessage()
        {
            // Both value fields carry NewValue and OldValue is left out. A change from 20 to 25
            // therefore reads CurrentValue 25 and RequestedValue 25, which marks the request as
            // met. DeviceIndex is not in the notice.
            return new
            {
                DeviceId = NetworkDeviceId,
                DeviceName = NetworkDeviceName,
                DeviceType,
                ExternalId,
                SettingType = SettingType.ToString(),
                Unit = Unit.ToString().ToDisplayUnit(),
                CurrentValue = NewValue,
                RequestedValue = NewValue
            };
        }
    }
}
