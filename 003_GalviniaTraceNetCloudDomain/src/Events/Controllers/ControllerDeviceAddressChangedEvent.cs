/*
 * Records a controller's device address change together with its device type. It holds the old and
 * new DeviceType values beside the old and new external id strings, so a change of type and
 * address can be reported in one event.
 */
using System;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

namespace Galvinia.TraceNetCloud.Domain.Events.Controllers
{
    public class ControllerDeviceAddressChangedEvent : DomainEventBase<ControllerDeviceAddressChangedEvent>
    {
        /// <summary>
        /// All five values are stored as passed, with no check that any of them differs.
        /// </summary>
        public ControllerDeviceAddressChangedEvent(Guid controllerId, DeviceType oldControllerType,
            DeviceType newControllerType, string oldExternalId, string newExternalId)

        {
            ControllerId = controllerId;
            OldControllerType = oldControllerType;
            NewControllerType = newControllerType;
            OldExternalId = oldExternalId;
            NewExternalId = newExternalId;
        }

        public Guid ControllerId { get; }

        public DeviceType OldControllerType { get; }

        public DeviceType NewControllerType { get; }

        public string OldExternalId { get; }

        public string NewExternalId { get; }
    }
}
