/*
 * Represents one alarm for a device, with a display name that adds the device index and an
 * ordering that compares every stored field in turn.
 */
using Galvinia.Logging;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Alarms.Models;

public class Alarm : IComparable<Alarm>
{
    /// <summary>
    /// The index is appended only when it is above zero. For example, Name "Pump" with DeviceIndex
    /// 2 gives "Pump (2)", while index 0 gives just "Pump".
    /// </summary>
    public string DisplayName
    {
        get
        {
            if (DeviceIndex > 0)
            {
                return string.Join(' ', Name, $"({DeviceIndex})");
            }
            return Name;
        }
    }

    public string Name { get; set; }
    public Guid DeviceId { get; set; }
    public string ExternalId { get; set; }
    public EmbryxAlarmState State { get; set; }
    public EmbryxAlarmType Type { get; set; }
    public byte DeviceIndex { get; set; }
    public DateTimeOffset EventDate { get; set; }
    public AlarmAction AlarmAction { get; set; }

    /// <summary>
    /// Fields are compared in a fixed order (name, device id, external id, state, type, index,
    /// event date, action), and the first difference decides. A null other sorts this instance
    /// after it. Strings compare ordinally, so "b" sorts after "B".
    /// </summary>
    public int CompareTo(Alarm other)
    {
        if (ReferenceEquals(this, other))
            return 0;
        if (other is null)
            return 1;

        var nameComparison = string.Compare(Name, other.Name, StringComparison.Ordinal);
        if (nameComparison != 0)
            return nameComparison;
        var deviceIdComparison = DeviceId.CompareTo(other.DeviceId);
        if (deviceIdComparison != 0)
            return deviceIdComparison;
        var externalIdComparison = string.Compare(ExternalId, other.ExternalId, StringComparison.Ordinal);
        if (externalIdComparison != 0)
            return externalIdComparison;
        var stateComparison = State.CompareTo(other.State);
        if (stateComparison != 0)
            return stateComparison;
        var typeComparison = Type.CompareTo(other.Type);
        if (typeComparison != 0)
            return typeComparison;
        var deviceIndexComparison = DeviceIndex.CompareTo(other.DeviceIndex);
        if (deviceIndexComparison != 0)
            return deviceIndexComparison;
        var eventDate = EventDate.CompareTo(other.EventDate);
        if (eventDate != 0)
            return eventDate;
        return AlarmAction.CompareTo(other.AlarmAction);
    }
}
