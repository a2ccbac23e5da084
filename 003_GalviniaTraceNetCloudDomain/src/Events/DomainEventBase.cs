/*
 * Gives derived events a JSON string form: ToString serializes the concrete subtype and writes
 * enums as their names.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using Galvinia.TraceNetCloud.Core.Domain.Events;

namespace Galvinia.TraceNetCloud.Domain.Events
{
    public abstract class DomainEventBase<T> : IDomainEvent where T : DomainEventBase<T>
    {
        public override string ToString()
        {
            var options = new JsonSerializerOptions();
            options.Converters.Add(new JsonStringEnumConverter());

            return ToJson(options);
        }

        public virtual string ToJson(JsonSerializerOptions options = null)
        {
            // Casting to T makes the serializer write the subtype's properties; the base type
            // alone would give an empty object.
            return JsonSerializer.Serialize((T)this, options);
        }
    }
}
