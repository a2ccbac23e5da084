/*
 * Deletion event for HTC controllers. It copies fields like its base class but overrides
 * TriggerRemoveChild to false, and it accepts any ControllerBase.
 */
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;

namespace Galvinia.TraceNetCloud.Domain.Events.Controllers
{
    public class HtcControllerDeletedEvent : ControllerDeletedEvent
    {
        public HtcControllerDeletedEvent(ControllerBase deletedController) : base(deletedController)
        {
        }

        public override bool TriggerRemoveChild => false;
    }
}
