/*
 * Domain event reporting a drive's disk space as a unit and value, both kept as strings; ToJson
 * writes its three properties with System.Text.Json.
 */
using System.Text.Json;

namespace Galvinia.TraceNetCloud.Core.Domain.Events.HealthEvents;

public class GenesisServerDiskSpaceChangedEvent(string drive, string unit, string value) : IDomainEvent
{
  public string Drive { get; set; } = drive;
  public string Unit { get; set; } = unit;
  public string Value { get; set; } = value;
  public string ToJson(JsonSerializerOptions options = null!) => JsonSerializer.Serialize(this, options);
}
