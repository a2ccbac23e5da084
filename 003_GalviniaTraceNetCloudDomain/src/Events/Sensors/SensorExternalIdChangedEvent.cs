using System;

using Newtonsoft.Json;

using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.TraceNetCloud.Domain.Events.Sensors
{
    public class SensorExternalIdChangedEvent : DomainEventBase<SensorExternalIdChangedEvent>
    {
        /// <summary>
        /// When an id is null, the serialized address falls back to sixteen '0' characters.
        /// </summary>
        public SensorExternalIdChangedEvent(Guid sensorId, EmbryxId oldEmbryxId, EmbryxId newEmbryxId) : base()
        {
            SensorId = sensorId;
            OldEmbryxId = oldEmbryxId;
            NewEmbryxId = newEmbryxId;
        }

        public Guid SensorId { get; }
        /// <summary>
        /// We use JsonIgnore because we have the need to convert the event to a string via ToString() and this
        /// method doesn't allow references to loops.
        /// </summary>
        [JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public EmbryxId OldEmbryxId { get; }
        /// <summary>
        /// We'll need to provide these convenience methods if we need to pass the Event around because EmbryxId is not serializable.
        /// </summary>
        public string OldDeviceAddress => OldEmbryxId?.ExternalId ?? new string('0', 16);

        /// <summary>
        /// We use JsonIgnore because we have the need to convert the event to a string via ToString() and this
        /// method doesn't allow references to loops.
        /// </summary>
        [JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public EmbryxId NewEmbryxId { get; }
        /// <summary>
        /// We'll need to provide these convenience methods if we need to pass the Event around because EmbryxId is not serializable.
        /// </summary>
        public string NewDeviceAddress => NewEmbryxId?.ExternalId ?? new string('0', 16);
    }
}
