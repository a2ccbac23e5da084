/*
 * Lists the temperature units a setting can hold, each stored in one byte and tagged with display
 * text, a name, a short code and the device types it applies to.
 */
using Galvinia.TraceNetCloud.Dalrevik.Attributes;

namespace Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values;

public enum TemperatureUnitSetting : byte
{
    [EmbryxEnumValueMetadata("None", nameof(None), "none")]
    [DeviceCompatibility(DeviceType.Gateway)] None = 0,
    [EmbryxEnumValueMetadata("°C", "Celsius", "degC")]
    [DeviceCompatibility((DeviceType)9224497112127897599UL)] degC = 1,
    [EmbryxEnumValueMetadata("°F", "Fahrenheit", "degF")]
    [DeviceCompatibility((DeviceType)9224497112127897599UL)] degF = 2,
    /// <summary>
    /// K and degR are marked with DeviceType.None only, unlike the other three units.
    /// </summary>
    [EmbryxEnumValueMetadata("Kelvins", "Kelvins", "K")]
    [DeviceCompatibility(DeviceType.None)] K   = 3,
    [EmbryxEnumValueMetadata("°R", "Rankine", "degR")]
    [DeviceCompatibility(DeviceType.None)] degR = 4,
}
