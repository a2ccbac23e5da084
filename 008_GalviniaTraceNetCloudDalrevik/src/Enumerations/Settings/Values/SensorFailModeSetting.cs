/*
 * Byte enum of what a circuit does when its sensor fails: turn off, turn on, stay on at a fixed or
 * the last percent, raise an alarm, or go to a set point. The first four (0 to 3) are listed for
 * HTC and HTC3, while Alarm and SetPoint list DeviceType.None. Each member carries a description
 * in its second argument.
 */
using Galvinia.TraceNetCloud.Dalrevik.Attributes;

namespace Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values
{
    public enum SensorFailModeSetting : byte
    {
        [EmbryxEnumValueMetadata("Fail Off", "Circuit will fail de-energized")]
        [DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3)]
        FailOff = 0,

        [EmbryxEnumValueMetadata("Fail on", "Circuit will fail energized")]
        [DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3)]
        FailOn = 1,

        [EmbryxEnumValueMetadata("Fixed Percent", "Circuit will fail energized at specified percent")]
        [DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3)]
        FixedPercent = 2,

        [EmbryxEnumValueMetadata("Last Percent", "Circuit will fail energized at last on percent")]
        [DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3)]
        LastPercent = 3,

        [EmbryxEnumValueMetadata("Alarm", "Circuit will raise an alarm")]
        [DeviceCompatibility(DeviceType.None)]
        Alarm = 4,

        [EmbryxEnumValueMetadata("Set Point", "Circuit will fail to a set point")]
        [DeviceCompatibility(DeviceType.None)]
        SetPoint = 5,

        /// <summary>
        /// Invalid uses 255, the byte maximum, leaving 6 to 254 unassigned. It lists HTC and HTC3
        /// like the first four members but is hidden from UI selection.
        /// </summary>
        [EmbryxEnumValueMetadata("INVALID", "Invalid or unknown setting")]
        [DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3)]
        [HideInUISelection]
        Invalid = 255
    }
}
