/*
 * Creation event for NV920 controllers. It behaves like ControllerCreatedEvent, except that
 * TriggerAddChild is overridden to false.
 */
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;

namespace Galvinia.TraceNetCloud.Domain.Events.Controllers
{
    public class NV920ControllerCreatedEvent : ControllerCreatedEvent
    {
        public NV920ControllerCreatedEvent(NV920 newController) : base(newController)
        {
        }

        public override bool TriggerAddChild => false;
    }
}
