/*
 * Reports a sensor's EmbryxId change by sensor Guid. The EmbryxId objects are excluded from both
 * serializers, and their external ids are written as OldDeviceAddress and NewDeviceAddress
 * strings.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;
using Newtonsoft.Json;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.TraceNetCloud.Domain.Events.Sensors;

public class SensorSerialNumberChangedEvent : DomainEventBase<SensorSerialNumberChangedEvent>
{
    public SensorSerialNumberChangedEvent(Guid sensorId, EmbryxId oldEmbryxId, EmbryxId newEmbryxId)
    {
        SensorId = sensorId;
        OldEmbryxId = oldEmbryxId;
        NewEmbryxId = newEmbryxId;
    }

    public Guid SensorId { get; }
    [Newtonsoft.Json.JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    public EmbryxId OldEmbryxId { get; }
    /// <summary>
    /// If the id or its ExternalId is null, the address becomes sixteen '0' characters, so the
    /// serialized field is never null; NewDeviceAddress follows the same rule.
    /// </summary>
    public string OldDeviceAddress => OldEmbryxId?.ExternalId ?? new string('0', 16);
    [Newtonsoft.Json.JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    public EmbryxId NewEmbryxId { get; }
    public string NewDeviceAddress => NewEmbryxId?.ExternalId ?? new string('0', 16);
}
