/*
 * Records a controller rename as the controller's Guid with the old and new names, fixed at
 * construction.
 */
using System;

namespace Galvinia.TraceNetCloud.Domain.Events.Controllers
{
    public class ControllerNameChangedEvent : DomainEventBase<ControllerNameChangedEvent>
    {
        public ControllerNameChangedEvent(Guid controllerId, string oldName, string newName)
        {
            ControllerId = controllerId;
            OldName = oldName;
            NewName = newName;
        }

        public Guid ControllerId { get; }

        public string OldName { get; }

        public string NewName { get; }
    }
}
