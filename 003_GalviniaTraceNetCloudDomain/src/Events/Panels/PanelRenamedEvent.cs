/*
 * Records a panel rename as the panel Guid, its DeviceType, and the old and new names. It can also
 * produce a panel-changed message shaped like the one from panel creation.
 */
using System;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

namespace Galvinia.TraceNetCloud.Domain.Events.Panels;

public class PanelRenamedEvent : DomainEventBase<PanelRenamedEvent>, ICreatePanelChangedMessage
{
    public PanelRenamedEvent(Guid panelId, DeviceType panelType, string oldName, string newName)
    {
        PanelId = panelId;
        PanelType = panelType;
        OldName = oldName;
        NewName = newName;
    }

    public Guid PanelId { get; }
    public DeviceType PanelType { get; }
    public string OldName { get; }
    public string NewName { get; }

    /// <summary>
    /// Name is set from NewName, and OldName is left out. PanelType becomes its enum name string,
    /// and EventType is the runtime class name, matching the created-panel message's fields.
    /// </summary>
    public object ToPanelChangedMessage()
    {
        return new
        {
            EventType = GetType().Name,
            PanelId,
            PanelType = PanelType.ToString(),
            Name = NewName
        };
    }
}
