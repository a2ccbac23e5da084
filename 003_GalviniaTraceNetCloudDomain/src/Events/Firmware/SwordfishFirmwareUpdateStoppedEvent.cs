/*
 * Event that carries only the gateway id, set once in the constructor and exposed read-only.
 */
namespace Galvinia.TraceNetCloud.Domain.Events.Firmware
{
    public class SwordfishFirmwareUpdateStoppedEvent : DomainEventBase<SwordfishFirmwareUpdateStoppedEvent>
    {
        public SwordfishFirmwareUpdateStoppedEvent(string gatewayId)
        {
            GatewayId = gatewayId;
        }

        public string GatewayId { get; }
    }
}
