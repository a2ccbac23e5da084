/*
 * Reports a Genesis panel serial-number change as the panel Guid plus old and new EmbryxIds. The
 * ids themselves are not serialized; only their external-id strings are.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;
using Newtonsoft.Json;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.TraceNetCloud.Domain.Events.Panels;

public class GenesisPanelSerialNumberChangedEvent : DomainEventBase<GenesisPanelSerialNumberChangedEvent>
{
    public GenesisPanelSerialNumberChangedEvent(Guid panelId, EmbryxId oldEmbryxId, EmbryxId newEmbryxId)
    {
        PanelId = panelId;
        OldEmbryxId = oldEmbryxId;
        NewEmbryxId = newEmbryxId;
    }

    public Guid PanelId { get; }
    [Newtonsoft.Json.JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    public EmbryxId OldEmbryxId { get; }
    /// <summary>
    /// A null EmbryxId, or a null ExternalId inside it, produces sixteen '0' characters, so the
    /// serialized address always has a value; the same holds for NewDeviceAddress.
    /// </summary>
    public string OldDeviceAddress => OldEmbryxId?.ExternalId ?? new string('0', 16);
    [Newtonsoft.Json.JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    public EmbryxId NewEmbryxId { get; }
    public string NewDeviceAddress => NewEmbryxId?.ExternalId ?? new string('0', 16);
}
