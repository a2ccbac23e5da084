/*
 * Reports a Genesis Duo panel's EmbryxId change by panel Guid. The EmbryxId objects are excluded
 * from both serializers, and their external ids are written as the old and new address strings.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;
using Newtonsoft.Json;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.TraceNetCloud.Domain.Events.Panels;

public class GenesisDuoPanelSerialNumberChangedEvent : DomainEventBase<GenesisDuoPanelSerialNumberChangedEvent>
{
    public GenesisDuoPanelSerialNumberChangedEvent(Guid panelId, EmbryxId oldEmbryxId, EmbryxId newEmbryxId)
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
    /// The ?. and ?? chain turns a missing id or missing ExternalId into sixteen '0' characters, so
    /// neither address is null; NewDeviceAddress below behaves the same way.
    /// </summary>
    public string OldDeviceAddress => OldEmbryxId?.ExternalId ?? new string('0', 16);
    [Newtonsoft.Json.JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    public EmbryxId NewEmbryxId { get; }
    public string NewDeviceAddress => NewEmbryxId?.ExternalId ?? new string('0', 16);
}
