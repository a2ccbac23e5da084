/*
 * Byte enum of RTD sensor types. Values 1 to 4 (not in use, platinum, nickel, thermocouple) are
 * listed for NVentControllers, and values 5 and 6 for DTM. The fourth metadata argument equals the
 * value throughout.
 */
using Galvinia.TraceNetCloud.Dalrevik.Attributes;

namespace Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values
{
    public enum RtdSensorTypeSetting : byte
    {
        /// <summary>
        /// Invalid at 0 lists no device and is hidden, so a default value lands on a member marked
        /// HideInUISelection.
        /// </summary>
        [EmbryxEnumValueMetadata("INVALID")]
        [HideInUISelection]
        Invalid = 0x00,

        [EmbryxEnumValueMetadata("Not In Use", null, null, 1)]
        [DeviceCompatibility(DeviceType.NVentControllers)]
        NotUsed = 0x01,

        [EmbryxEnumValueMetadata("100 Ohm 3 Wire Platinum", null, null, 2)]
        [DeviceCompatibility(DeviceType.NVentControllers)]
        Platinum = 0x02,

        [EmbryxEnumValueMetadata("100 Ohm 3 Wire Nickel", null, null, 3)]
        [DeviceCompatibility(DeviceType.NVentControllers)]
        Nickel = 0x03,

        [EmbryxEnumValueMetadata("Thermocouple", null, null, 4)]
        [DeviceCompatibility(DeviceType.NVentControllers)]
        Thermocouple = 0x04,

        /// <summary>
        /// The two DTM entries are the only ones that pass a seventh argument, which repeats their
        /// display text.
        /// </summary>
        [EmbryxEnumValueMetadata("Pipe Sense", null, null, 5, null, null, "Pipe Sense")]
        [DeviceCompatibility(DeviceType.DTM)]
        PipeSense = 0x05,

        [EmbryxEnumValueMetadata("Ambient", null, null, 6, null, null, "Ambient")]
        [DeviceCompatibility(DeviceType.DTM)]
        Ambient = 0x06
    }
}
