/*
 * Binds SettingBase to the network device setting enum without a device index, and lets a setting
 * be copied through Clone.
 */
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings
{
    public class NetworkDeviceSetting(
        EmbryxNetworkDeviceSetting setting,
        string unit = "",
        string currentValue = "",
        string? requestedValue = null)
        : SettingBase<EmbryxNetworkDeviceSetting>(setting, unit, currentValue, requestedValue)
    {
        public override SettingBase<EmbryxNetworkDeviceSetting> Clone()
        {
            // No device index is passed, so both the source and the copy hold DeviceIndex 0.
            return new NetworkDeviceSetting(Setting, Unit, CurrentValue, RequestedValue);
        }
    }
}
