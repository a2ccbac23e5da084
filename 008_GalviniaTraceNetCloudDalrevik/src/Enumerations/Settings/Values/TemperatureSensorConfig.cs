/*
 * Int enum of temperature-sensor configuration: Normal and HighLimitCutoutEnabled are listed for
 * Bridge, and NotInstalled for T2000. Invalid at 3 lists DeviceType.None and is hidden from UI
 * selection. Display text is the only metadata given.
 */
using Galvinia.TraceNetCloud.Dalrevik.Attributes;

namespace Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values
{
    public enum TemperatureSensorConfig
    {
        [EmbryxEnumValueMetadata("Normal")]
        [DeviceCompatibility(DeviceType.Bridge)]
        Normal = 0,

        [EmbryxEnumValueMetadata("High Limit Cutout Enabled")]
        [DeviceCompatibility(DeviceType.Bridge)]
        HighLimitCutoutEnabled = 1,

        [EmbryxEnumValueMetadata("Not Installed")]
        [DeviceCompatibility(DeviceType.T2000)]
        NotInstalled = 2,

        [EmbryxEnumValueMetadata("Invalid")]
        [DeviceCompatibility(DeviceType.None)]
        [HideInUISelection]
        Invalid = 3
    }
}
