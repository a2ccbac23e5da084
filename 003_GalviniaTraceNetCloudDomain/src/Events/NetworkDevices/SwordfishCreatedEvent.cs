/*
 * Event that wraps a newly created Swordfish network device. Both serializers ignore the entity.
 * Its id, name, type, external id, availability and nullable location id are exposed as
 * read-through properties, so the payload is flat.
 */
using System.Text.Json.Serialization;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.NetworkDevices;

namespace Galvinia.TraceNetCloud.Domain.Events.NetworkDevices
{
    public class SwordfishCreatedEvent : DomainEventBase<SwordfishCreatedEvent>
    {
        public SwordfishCreatedEvent(Swordfish newDevice)
        {
            NewDevice = newDevice;
        }

        [Newtonsoft.Json.JsonIgnore]
        [JsonIgnore]
        public Swordfish NewDevice { get; }
        public Guid DeviceId => NewDevice.DeviceId;
        public string Name => NewDevice.Name;
        public string DeviceType => NewDevice.DeviceType;
        public string ExternalId => NewDevice.ExternalId;
        public bool IsAvailable => NewDevice.IsAvailable;
        public Guid? LocationId => NewDevice.LocationId;

    }
}
