/*
 * Event for a network device setting change that was reverted after a timeout. It holds the device
 * id, name, external id, setting type, the current and requested values and a unit.
 * ToSettingTimeoutAppMessage reduces these to a fixed-header app notice.
 */
using Galvinia.TraceNetCloud.Domain.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Domain.Events.NetworkDevices
{
    public class NetworkDeviceSettingRevertedEvent : DomainEventBase<NetworkDeviceSettingRevertedEvent>, ICreateSettingTimeoutAppMessage
    {
        public NetworkDeviceSettingRevertedEvent(Guid networkDeviceId, string networkDeviceName, string externalId, EmbryxNetworkDeviceSetting settingType, string currentValue, string requestedValue, string unit, byte deviceIndex)
        {
            NetworkDeviceId = networkDeviceId;
            NetworkDeviceName = networkDeviceName;
            ExternalId = externalId;
            SettingType = settingType;
            CurrentValue = currentValue;
            RequestedValue = requestedValue;
            Unit = unit;
        }

        public Guid NetworkDeviceId { get; }
        public string NetworkDeviceName { get; }
        public string ExternalId { get; }
        public EmbryxNetworkDeviceSetting SettingType { get; }
        public string CurrentValue { get; }
        public string RequestedValue { get; }
        public string Unit { get; }

        /// <summary>
        /// Header and priority are fixed strings, and only the device name and setting type vary.
        /// The interpolation writes the enum's member name, so a device named Line A gives "Line A
        /// &lt;setting name&gt; change timed out". The values and unit stay on the event and are
        /// not shown in the notice.
        /// </summary>
        public object ToSettingTimeoutAppMessage()
        {
            return new
            {
                MessageHeader = "Timed Out",
                MessagePriority = "Info",
                MessageText = $"{NetworkDeviceName} {SettingType} change timed out"
            };
        }
    }
}
