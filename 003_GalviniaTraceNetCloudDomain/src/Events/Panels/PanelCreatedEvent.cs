/*
 * Records creation of a panel and can turn itself into a panel-changed message. The PanelBase
 * entity is hidden from JSON, and its id, name and network-device id are serialized through
 * read-through properties.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;
using Newtonsoft.Json;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels;
using Galvinia.TraceNetCloud.Domain.Interfaces;

namespace Galvinia.TraceNetCloud.Domain.Events.Panels;

public class PanelCreatedEvent : DomainEventBase<PanelCreatedEvent>, ICreatePanelChangedMessage
{
    public PanelCreatedEvent(PanelBase panel)
    {
        Panel = panel;
    }

    [Newtonsoft.Json.JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    public PanelBase Panel { get; }
    public Guid PanelId => Panel.PanelId;
    public string Name => Panel.Name;
    public Guid? NetworkDeviceId => Panel.NetworkDeviceId;

    /// <summary>
    /// Builds an anonymous object with the runtime class name, the panel id, the panel type's enum
    /// name and the panel name; NetworkDeviceId is not included. For a subclass such as
    /// NGC40PanelCreatedEvent, EventType is the subclass name.
    /// </summary>
    public object ToPanelChangedMessage()
    {
        return new
        {
            EventType = GetType().Name,
            PanelId = Panel.PanelId,
            PanelType = Panel.PanelType.ToString(),
            Name = Panel.Name
        };
    }
}
