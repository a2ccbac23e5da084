/*
 * Domain event carrying one named stat of a receiver as a string unit and value; ToJson serializes
 * it with System.Text.Json, using default options when none are passed.
 */
using System.Text.Json;

namespace Galvinia.TraceNetCloud.Core.Domain.Events.HealthEvents;

public class ReceiverServiceHealthStatEvent(string receiver, string property, string unit, string value) : IDomainEvent
{
  public string Receiver { get; set; } = receiver;
  public string Property { get; set; } = property;
  public string Unit { get; set; } = unit;
  public string Value { get; set; } = value;
  public string ToJson(JsonSerializerOptions options = null!) => JsonSerializer.Serialize(this, options);
}
