/*
 * Value type holding one device setting's name, current and requested values, unit and slot index,
 * with equality compared member by member.
 */
namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Views;

public struct DeviceSettingView : IEquatable<DeviceSettingView>
{
    /// <summary>
    /// Placeholder with "N/A" in every text member and Index 0.
    /// </summary>
    public static DeviceSettingView Empty = new DeviceSettingView()
    {
        Name = "N/A",
        CurrentValue = "N/A",
        RequestedValue = "N/A",
        Unit = "N/A"
    };

    public string Name { get; set; }

    public string CurrentValue { get; set; }
    public string RequestedValue { get; set; }
    public string? Unit { get; set; }
    public byte Index { get; set; }

    public bool Equals(DeviceSettingView other)
    {
        // Strings are compared ordinally, and a null Unit equals only another null.
        return Name == other.Name &&
            CurrentValue == other.CurrentValue &&
            RequestedValue == other.RequestedValue &&
            Unit == other.Unit &&
            Index == other.Index;
    }

    public override bool Equals(object? obj)
    {
        return obj is DeviceSettingView other && Equals(other);
    }

    public override int GetHashCode()
    {
        // Hashes the same five members that Equals compares, so equal views share a hash code.
        return HashCode.Combine(Name, CurrentValue, RequestedValue, Unit, Index);
    }
}
