/*
 * Selects which temperature a controller acts on, average or lowest, as one byte. The real choices
 * list only HTC and HTC3.
 */
using Galvinia.TraceNetCloud.Dalrevik.Attributes;

namespace Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values;

public enum ControlModeSetting : byte
{
    [EmbryxEnumValueMetadata("N/A", "Not Applicable")]
    [DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3)]
    NA = 0x00,

    [EmbryxEnumValueMetadata("Average", "Average Temperature")]
    [DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3)]
    Average = 0x01,

    [EmbryxEnumValueMetadata("Lowest", "Lowest Temperature")]
    [DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3)]
    Lowest = 0x02,

    [EmbryxEnumValueMetadata("Invalid", "Invalid or unknown setting")]
    [HideInUISelection]
    [DeviceCompatibility(DeviceType.None)]
    Invalid = 0xFF,

    /// <summary>
    /// Shares 0xFF with Invalid, so the two compare equal and a byte of 0xFF matches both names.
    /// </summary>
    Undefined = 0xFF,
}
