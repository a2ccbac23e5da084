/*
 * Records a controller's external id change. It holds the old and new EmbryxId objects, which are
 * hidden from both JSON serializers, and it publishes their ExternalId strings as the serialized
 * address fields.
 */
using System;
using System.Text.Json.Serialization;
using Newtonsoft.Json;
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.TraceNetCloud.Domain.Events.Controllers
{
    public class ControllerExternalIdChangedEvent : DomainEventBase<ControllerExternalIdChangedEvent>
    {
        public ControllerExternalIdChangedEvent(Guid controllerId, EmbryxId oldEmbryxId, EmbryxId newEmbryxId)
        {
            ControllerId = controllerId;
            OldEmbryxId = oldEmbryxId;
            NewEmbryxId = newEmbryxId;
        }

        public Guid ControllerId { get; }

        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public EmbryxId OldEmbryxId { get; }

        /// <summary>
        /// When the id is null, or its ExternalId is null, this falls back to a string of sixteen
        /// '0' characters, so the serialized address is never null. NewDeviceAddress does the same.
        /// </summary>
        public string OldDeviceAddress => OldEmbryxId?.ExternalId ?? new string('0', 16);

        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public EmbryxId NewEmbryxId { get; }

        public string NewDeviceAddress => NewEmbryxId?.ExternalId ?? new string('0', 16);
    }
}
