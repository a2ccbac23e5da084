/*
 * Reports a change to a Genesis panel's EmbryxId, identified by panel Guid. It hides both EmbryxId
 * objects from JSON and serializes their external ids as OldDeviceAddress and NewDeviceAddress.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;
using Newtonsoft.Json;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.TraceNetCloud.Domain.Events.Panels;

public class GenesisPanelExternalIdChangedEvent : DomainEventBase<GenesisPanelExternalIdChangedEvent>
{
    public GenesisPanelExternalIdChangedEvent(Guid panelId, EmbryxId oldEmbryxId, EmbryxId newEmbryxId)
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
    /// When OldEmbryxId or its ExternalId is null, the address falls back to a run of sixteen '0'
    /// characters rather than null; the new address uses the same rule.
    /// </summary>
    public string OldDeviceAddress => OldEmbryxId?.ExternalId ?? new string('0', 16);
    [Newtonsoft.Json.JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    public EmbryxId NewEmbryxId { get; }
    public string NewDeviceAddress => NewEmbryxId?.ExternalId ?? new string('0', 16);
}
