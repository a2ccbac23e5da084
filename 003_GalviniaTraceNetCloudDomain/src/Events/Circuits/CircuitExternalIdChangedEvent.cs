/*
 * Records a circuit's external id change. It holds the old and new EmbryxId objects, which are
 * hidden from both JSON serializers, and it publishes their ExternalId strings as the serialized
 * address fields.
 */
using System;
using System.Text.Json.Serialization;
using Newtonsoft.Json;
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.TraceNetCloud.Domain.Events.Circuits
{
    public class CircuitExternalIdChangedEvent : DomainEventBase<CircuitExternalIdChangedEvent>
    {
        public CircuitExternalIdChangedEvent(Guid circuitId, EmbryxId oldEmbryxId, EmbryxId newEmbryxId)
        {
            CircuitId = circuitId;
            OldEmbryxId = oldEmbryxId;
            NewEmbryxId = newEmbryxId;
        }

        public Guid CircuitId { get; }

        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public EmbryxId OldEmbryxId { get; }

        /// <summary>
        /// When the id is null, or its ExternalId is null, this falls back to a string of sixteen
        /// '0' characters, so the serialized address is never null. NewDeviceAddress follows the
        /// same rule.
        /// </summary>
        public string OldDeviceAddress => OldEmbryxId?.ExternalId ?? new string('0', 16);

        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public EmbryxId NewEmbryxId { get; }

        public string NewDeviceAddress => NewEmbryxId?.ExternalId ?? new string('0', 16);
    }
}
