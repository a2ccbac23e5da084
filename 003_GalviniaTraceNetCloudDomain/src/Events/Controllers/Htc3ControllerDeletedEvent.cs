/*
 * Deletion event for HTC3 controllers. It copies fields like its base class but overrides
 * TriggerRemoveChild to false, and it accepts any ControllerBase.
 */
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;

namespace Galvinia.TraceNetCloud.Domain.Events.Controllers
{
    public class Htc3ControllerDeletedEvent : ControllerDeletedEvent
    {
        public Htc3ControllerDeletedEvent(ControllerBase deletedController) : base(deletedController)
        {
        }

        public override bool TriggerRemoveChild => false;
    }
}
