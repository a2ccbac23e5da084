/*
 * Binds SettingBase to the circuit setting enum, keeping a device index, and lets a setting be
 * copied through Clone.
 */
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings
{
    public class CircuitSetting(
        EmbryxCircuitSetting setting,
        string unit = "",
        string currentValue = "",
        string? requestedValue = null,
        byte deviceIndex = 0)
        : SettingBase<EmbryxCircuitSetting>(setting, unit, currentValue, requestedValue, deviceIndex)
    {
        public override SettingBase<EmbryxCircuitSetting> Clone()
        {
            // All five values are passed on, so the copy keeps the source's DeviceIndex and its
            // already resolved current and requested values.
            return new CircuitSetting(Setting, Unit, CurrentValue, RequestedValue, DeviceIndex);
        }
    }
}
