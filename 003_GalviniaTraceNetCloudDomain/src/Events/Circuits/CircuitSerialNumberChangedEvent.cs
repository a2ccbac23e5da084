/*
 * Event recording that a circuit's Embryx id has changed. Both ids are kept out of JSON by both
 * serializers, so the serialized output carries the two address strings instead. Each address
 * falls back to sixteen '0' characters when its id is null.
 */
using System;
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.TraceNetCloud.Domain.Events.Circuits;

public class CircuitSerialNumberChangedEvent : DomainEventBase<CircuitSerialNumberChangedEvent>
{
    public CircuitSerialNumberChangedEvent(Guid circuitId, EmbryxId? oldEmbryxId, EmbryxId newEmbryxId)
    {
        CircuitId = circuitId;
        OldEmbryxId = oldEmbryxId;
        NewEmbryxId = newEmbryxId;
    }

    public Guid CircuitId { get; }

    [Newtonsoft.Json.JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    public EmbryxId? OldEmbryxId { get; }

    public string OldDeviceAddress => OldEmbryxId?.ExternalId ?? new string('0', 16);

    [Newtonsoft.Json.JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    public EmbryxId? NewEmbryxId { get; }

    public string NewDeviceAddress => NewEmbryxId?.ExternalId ?? new string('0', 16);
}
