/*
 * Domain event contract: each event serializes itself to JSON, optionally with caller-supplied
 * serializer options.
 */
using System.Text.Json;

namespace Galvinia.TraceNetCloud.Core.Domain.Events
{
    public interface IDomainEvent
    {
        string ToJson(JsonSerializerOptions options = null);
    }
}
