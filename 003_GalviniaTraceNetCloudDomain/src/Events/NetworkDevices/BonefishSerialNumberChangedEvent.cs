/*
 * Reports a change of a Bonefish device's EmbryxId. Both EmbryxId objects are kept out of JSON, so
 * a serialized event holds only the device Guid and the old and new external ids as address
 * strings.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;
using Newtonsoft.Json;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.TraceNetCloud.Domain.Events.NetworkDevices;

public class BonefishSerialNumberChangedEvent : DomainEventBase<BonefishSerialNumberChangedEvent>
{
    public BonefishSerialNumberChangedEvent(Guid deviceId, EmbryxId oldEmbryxId, EmbryxId newEmbryxId)
    {
        DeviceId = deviceId;
        OldEmbryxId = oldEmbryxId;
        NewEmbryxId = newEmbryxId;
    }

    public Guid DeviceId { get; }
    [Newtonsoft.Json.JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    public EmbryxId OldEmbryxId { get; }
    /// <summary>
    /// If the EmbryxId or its ExternalId is null, both ?. and ?? fall through to sixteen '0'
    /// characters, so this address is never null; NewDeviceAddress works the same way.
    /// </summary>
    public string OldDeviceAddress => OldEmbryxId?.ExternalId ?? new string('0', 16);
    [Newtonsoft.Json.JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    public EmbryxId NewEmbryxId { get; }
    public string NewDeviceAddress => NewEmbryxId?.ExternalId ?? new string('0', 16);
}
