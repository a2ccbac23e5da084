/*
 * Records a controller's move from one bonefish device to another. It holds the controller's Guid
 * and the previous and new bonefish Guids, none nullable, all fixed at construction.
 */
using System;

namespace Galvinia.TraceNetCloud.Domain.Events.Controllers
{
    public class ControllerBonefishChangedEvent : DomainEventBase<ControllerBonefishChangedEvent>
    {
        public ControllerBonefishChangedEvent(Guid controllerId, Guid prevBonefishId, Guid bonefishDeviceId)
        {
            ControllerId = controllerId;
            PrevBonefishId = prevBonefishId;
            BonefishDeviceId = bonefishDeviceId;
        }

        public Guid ControllerId { get; }
        public Guid PrevBonefishId { get; }
        public Guid BonefishDeviceId { get; }
    }
}
