/*
 * Binds SettingBase to the controller setting enum, keeping a device index, and lets a setting be
 * copied through Clone.
 */
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings
{
    public class ControllerSetting(
        EmbryxControllerSetting setting,
        string unit = "",
        string currentValue = "",
        string? requestedValue = null,
        byte deviceIndex = 0)
        : SettingBase<EmbryxControllerSetting>(setting, unit, currentValue, requestedValue, deviceIndex)
    {
        public override SettingBase<EmbryxControllerSetting> Clone()
        {
            // The copy receives the resolved values, so the base constructor's defaulting does not
            // change them.
            return new ControllerSetting(Setting, Unit, CurrentValue, RequestedValue, DeviceIndex);
        }
    }
}
