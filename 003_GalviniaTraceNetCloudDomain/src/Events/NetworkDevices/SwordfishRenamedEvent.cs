/*
 * Event for a renamed Swordfish device. It carries the device id, external id and the old and new
 * names, all set once in the constructor and exposed read-only.
 */
namespace Galvinia.TraceNetCloud.Domain.Events.NetworkDevices
{
    public class SwordfishRenamedEvent : DomainEventBase<SwordfishRenamedEvent>
    {
        public SwordfishRenamedEvent(Guid deviceId, string externalId, string oldName, string newName)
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
