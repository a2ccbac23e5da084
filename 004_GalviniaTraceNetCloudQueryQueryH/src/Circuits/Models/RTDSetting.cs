/*
 * Holds the id, name, numbering and registration status for one RTD circuit, all settable after
 * construction.
 */
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Models;

public class RTDSetting
{
    public Guid CircuitId { get; set; }
    public string? Name { get; set; }
    public int CircuitNumber { get; set; }
    public int PanelCircuitNumber { get; set; }
    public DeviceRegistrationStatus Status { get; set; }
}
