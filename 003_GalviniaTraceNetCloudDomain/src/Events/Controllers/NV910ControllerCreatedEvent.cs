/*
 * Creation event for NV910 controllers. It behaves like ControllerCreatedEvent, except that
 * TriggerAddChild is overridden to false.
 */
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;

namespace Galvinia.TraceNetCloud.Domain.Events.Controllers
{
    public class NV910ControllerCreatedEvent : ControllerCreatedEvent
    {
        public NV910ControllerCreatedEvent(NV910 newController) : base(newController)
        {
        }

        public override bool TriggerAddChild => false;
    }
}
