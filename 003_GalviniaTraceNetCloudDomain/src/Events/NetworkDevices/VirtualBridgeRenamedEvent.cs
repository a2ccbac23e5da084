/*
 * Event for a renamed VirtualBridge device, with the same fields as the Swordfish rename event:
 * device id, external id and the old and new names, all read-only after construction.
 */
namespace Galvinia.TraceNetCloud.Domain.Events.NetworkDevices
{
    public class VirtualBridgeRenamedEvent : DomainEventBase<VirtualBridgeRenamedEvent>
    {
        public VirtualBridgeRenamedEvent(Guid deviceId, string externalId, string oldName, string newName)
        {
            DeviceId = deviceId;
            ExternalId = externalId;
            OldName = oldName;
            NewName = newName;
        }

        public Guid DeviceId { get; }
        public string ExternalId { get; }
        public string OldName { get; }
        public string NewName { get; }
    }
}
