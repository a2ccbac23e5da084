/*
 * Records a panel's Bonefish assignment changing. Both the previous and the new Bonefish ids are
 * nullable, so either side of the change may be empty.
 */
using System;
using Galvinia.TraceNetCloud.Core.Domain.Events;

namespace Galvinia.TraceNetCloud.Domain.Events.Panels;

public class PanelAssignedBonefishEvent : DomainEventBase<PanelAssignedBonefishEvent>
{
    public PanelAssignedBonefishEvent(Guid panelId, Guid? prevBonefishId, Guid? newBonefishId)
    {
        PanelId = panelId;
        PrevBonefishId = prevBonefishId;
        NewBonefishId = newBonefishId;
    }

    public Guid PanelId { get; }
    public Guid? PrevBonefishId { get; }
    public Guid? NewBonefishId { get; }
}
