/*
 * Defines a one-byte yes/no choice whose metadata passes a null value and sets isEnabled to match
 * the answer.
 */
using Galvinia.TraceNetCloud.Dalrevik.Attributes;

namespace Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values;

public enum YesNo : byte
{
    [EmbryxEnumValueMetadata("No", value: null, shortValue: "No", isEnabled: false)]
    [DeviceCompatibility(DeviceType.Bridge)] No = 0,
    [EmbryxEnumValueMetadata("Yes", value: null, shortValue: "Yes", isEnabled: true)]
    [DeviceCompatibility(DeviceType.Bridge)] Yes = 1,
}
