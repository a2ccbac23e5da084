/*
 * Records a controller being replaced while keeping its existing Guid. It holds the old and new
 * DeviceType and external id pairs, so both the hardware type and the address change can be read
 * from one event.
 */
using System;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

namespace Galvinia.TraceNetCloud.Domain.Events.Controllers
{
    public class ControllerReplacedEvent : DomainEventBase<ControllerReplacedEvent>
    {
        public ControllerReplacedEvent(Guid existingControllerId, DeviceType oldControllerType, string oldExternalId,
            DeviceType newControllerType, string newExternalId)
        {
            ExistingControllerId = existingControllerId;
            OldControllerType = oldControllerType;
            OldExternalId = oldExternalId;
            NewControllerType = newControllerType;
            NewExternalId = newExternalId;
        }

        public Guid ExistingControllerId { get; }
        public DeviceType OldControllerType { get; }
        public string OldExternalId { get; }
        public DeviceType NewControllerType { get; }
        public string NewExternalId { get; }
    }
}
