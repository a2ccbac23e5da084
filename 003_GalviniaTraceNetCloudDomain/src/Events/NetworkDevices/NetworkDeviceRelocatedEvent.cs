/*
 * Event for a moved network device, with its id, external id and name. Both location ids are
 * nullable, so a move from no location or to no location is shown by null on that side.
 */
namespace Galvinia.TraceNetCloud.Domain.Events.NetworkDevices
{
    public class NetworkDeviceRelocatedEvent : DomainEventBase<NetworkDeviceRelocatedEvent>
    {
        public NetworkDeviceRelocatedEvent(Guid deviceId, string externalId, string name, Guid? oldLocationId, Guid? newLocationId)
        {
            DeviceId = deviceId;
            ExternalId = externalId;
            Name = name;
            OldLocationId = oldLocationId;
            NewLocationId = newLocationId;
        }

        public Guid DeviceId { get; }
        public string ExternalId { get; }
        public string Name { get; }
        public Guid? OldLocationId { get; }
        public Guid? NewLocationId { get; }

    }
}
