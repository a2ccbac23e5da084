/*
 * Domain event naming a receiver and its new state as a string; ToJson serializes both properties
 * with System.Text.Json.
 */
using System.Text.Json;

namespace Galvinia.TraceNetCloud.Core.Domain.Events.HealthEvents;

public class ReceiverServiceStateChangeEvent(string receiver, string value) : IDomainEvent
{
  public string Receiver { get; set; } = receiver;
  public string Value { get; set; } = value;
  public string ToJson(JsonSerializerOptions options = null!) => JsonSerializer.Serialize(this, options);
}
