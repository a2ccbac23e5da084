/*
 * Event with the same shape as the Swordfish-created event, for a VirtualBridge device. The entity
 * is hidden from both serializers, and its id, name, type, external id, availability and nullable
 * location id go out as flat read-through properties.
 */
using System.Text.Json.Serialization;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.NetworkDevices;

namespace Galvinia.TraceNetCloud.Domain.Events.NetworkDevices
{
    public class VirtualBridgeCreatedEvent : DomainEventBase<VirtualBridgeCreatedEvent>
    {
        public VirtualBridgeCreatedEvent(VirtualBridge newDevice)
        {
            NewDevice = newDevice;
        }

        [Newtonsoft.Json.JsonIgnore]
        [JsonIgnore]
        public VirtualBridge NewDevice { get; }
        public Guid DeviceId => NewDevice.DeviceId;
        public string Name => NewDevice.Name;
        public string DeviceType => NewDevice.DeviceType;
        public string ExternalId => NewDevice.ExternalId;
        public bool IsAvailable => NewDevice.IsAvailable;
        public Guid? LocationId => NewDevice.LocationId;

    }
}
