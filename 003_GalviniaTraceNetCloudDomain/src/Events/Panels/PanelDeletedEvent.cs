/*
 * Records deletion of a panel. The entity is kept out of JSON, so only PanelId is serialized, and
 * the event can produce a panel-changed message.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;
using Newtonsoft.Json;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels;
using Galvinia.TraceNetCloud.Domain.Interfaces;

namespace Galvinia.TraceNetCloud.Domain.Events.Panels;

public class PanelDeletedEvent : DomainEventBase<PanelDeletedEvent>, ICreatePanelChangedMessage
{
    public PanelDeletedEvent(PanelBase deletedPanel)
    {
        DeletedPanel = deletedPanel;
    }

    [Newtonsoft.Json.JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    public PanelBase DeletedPanel { get; }
    public Guid PanelId => DeletedPanel.PanelId;

    /// <summary>
    /// The message carries only the runtime class name and the panel id. A subclass like
    /// NGC40PanelDeletedEvent therefore reports its own name as EventType.
    /// </summary>
    public object ToPanelChangedMessage()
    {
        return new
        {
            EventType = GetType().Name,
            PanelId = DeletedPanel.PanelId
        };
    }
}
