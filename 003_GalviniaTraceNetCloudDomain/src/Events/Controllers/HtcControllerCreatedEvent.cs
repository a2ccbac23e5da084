/*
 * Creation event for HTC controllers. It copies fields like ControllerCreatedEvent but overrides
 * TriggerAddChild to false, and its constructor accepts only an HTC entity.
 */
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

namespace Galvinia.TraceNetCloud.Domain.Events.Controllers
{
    public class HtcControllerCreatedEvent : ControllerCreatedEvent
    {
        public HtcControllerCreatedEvent(HTC newController) : base(newController)
        {
        }

        public override bool TriggerAddChild => false;
    }
}
