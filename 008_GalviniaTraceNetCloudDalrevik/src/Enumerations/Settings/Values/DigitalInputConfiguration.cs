/*
 * Lists how a digital input is interpreted: unused, raising an alarm, or forcing the output off or
 * on, each keyed to the input being closed or open. Every member pairs a short name with a longer
 * description and is marked for HTC and HTC3 only.
 */
using Galvinia.TraceNetCloud.Dalrevik.Attributes;

namespace Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values
{
    /// <summary>
    /// This enum keeps the default int underlying type rather than byte, and its values run without
    /// gaps from 0 to 6.
    /// </summary>
    public enum DigitalInputConfiguration
    {
        /// <summary>
        /// NotUsed sits at 0, so a default or zero-initialised value reads as unused.
        /// </summary>
        [EmbryxEnumValueMetadata("NotUsed", "Not Used")]
        [DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3)]
        NotUsed = 0,

        [EmbryxEnumValueMetadata("AlarmWhenClosed", "Alarm when Digital Input Closed")]
        [DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3)]
        AlarmWhenClosed = 1,

        [EmbryxEnumValueMetadata("AlarmWhenOpen", "Alarm when Digital Input Open")]
        [DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3)]
        AlarmWhenOpen = 2,

        [EmbryxEnumValueMetadata("ForceOffWhenClosed", "Force Off when Digital Input Closed")]
        [DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3)]
        ForceOffWhenClosed = 3,

        [EmbryxEnumValueMetadata("ForceOffWhenOpen", "Force Off when Digital Input Open")]
        [DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3)]
        ForceOffWhenOpen = 4,

        [EmbryxEnumValueMetadata("ForceOnWhenClosed", "Force On when Digital Input Closed")]
        [DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3)]
        ForceOnWhenClosed = 5,

        [EmbryxEnumValueMetadata("Force On When Open", "Force On when Digital Input Open")]
        [DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3)]
        ForceOnWhenOpen = 6,
    }
}
