/*
 * Binds SettingBase to the panel setting enum, keeping a device index, and lets a setting be
 * copied through Clone.
 */
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings
{
    public class PanelSetting(
        EmbryxPanelSetting setting,
        string unit = "",
        string currentValue = "",
        string? requestedValue = null,
        byte deviceIndex = 0)
        : SettingBase<EmbryxPanelSetting>(setting, unit, currentValue, requestedValue, deviceIndex)
    {
        public override SettingBase<EmbryxPanelSetting> Clone()
        {
            // Passing the resolved current and requested values keeps the copy identical to the
            // source.
            return new PanelSetting(Setting, Unit, CurrentValue, RequestedValue, DeviceIndex);
        }
    }
}
