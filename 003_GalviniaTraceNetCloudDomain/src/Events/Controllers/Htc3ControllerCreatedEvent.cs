/*
 * Creation event for HTC3 controllers. It copies fields like ControllerCreatedEvent but overrides
 * TriggerAddChild to false, and its constructor accepts only an HTC3 entity.
 */
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

namespace Galvinia.TraceNetCloud.Domain.Events.Controllers
{
    public class Htc3ControllerCreatedEvent : ControllerCreatedEvent
    {
        public Htc3ControllerCreatedEvent(HTC3 newController) : base(newController)
        {
        }

        public override bool TriggerAddChild => false;
    }
}
