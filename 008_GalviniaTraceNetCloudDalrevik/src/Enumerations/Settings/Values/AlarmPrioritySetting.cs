using Galvinia.TraceNetCloud.Dalrevik.Attributes;

namespace Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values;

/// <summary>
/// This enumeration represent the set of valid values for certain properties (such as Alarm Priority).
/// </summary>
public enum AlarmPrioritySetting : byte
{
    /// <summary>
    /// The priority level runs opposite to the enum value. Lowest is 1 with level 5, and Highest is
    /// 5 with level 1. Sorting by one reverses the order given by the other.
    /// </summary>
    [EmbryxEnumValueMetadata("Lowest", alarmPriorityLevel: 5)]
    Lowest = 1,

    [EmbryxEnumValueMetadata("Low", alarmPriorityLevel: 4)]
    Low = 2,

    [EmbryxEnumValueMetadata("Medium", alarmPriorityLevel: 3)]
    Medium = 3,

    [EmbryxEnumValueMetadata("High", alarmPriorityLevel: 2)]
    High = 4,

    [EmbryxEnumValueMetadata("Highest", alarmPriorityLevel: 1)]
    Highest = 5
}
