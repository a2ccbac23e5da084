/*
 * Holds editable settings for one circuit, with flags that mark whether the name or serial number
 * has been changed.
 */
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Models;

/// <summary>
/// As a record, two instances compare equal when every property matches, change flags included.
/// </summary>
public record CircuitSetting
{
    public Guid CircuitId { get; set; }
    public string? Name { get; set; }
    public bool IsNameChanged { get; set; }
    public string? CircuitType { get; set; }
    public int CircuitNumber { get; set; }
    public int PanelCircuitNumber { get; set; }
    public int SensorCount { get; set; }
    public string? SerialNumber { get; set; }
    public bool IsSerialNumberChanged { get; set; }
    public DeviceRegistrationStatus Status { get; set; }
}
