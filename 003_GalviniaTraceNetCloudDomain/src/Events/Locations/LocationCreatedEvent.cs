/*
 * Event that wraps a newly created Location entity. The entity is ignored by both serializers, and
 * its id and name are exposed as read-through properties that read the entity on each access.
 */
using System.Text.Json.Serialization;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Locations;

namespace Galvinia.TraceNetCloud.Domain.Events.Locations
{
    public class LocationCreatedEvent : DomainEventBase<LocationCreatedEvent>
    {
        public LocationCreatedEvent(Location newLocation)
        {
            NewLocation = newLocation;
        }

        [Newtonsoft.Json.JsonIgnore]
        [JsonIgnore]
        public Location NewLocation { get; }
        public Guid LocationId => NewLocation.LocationId;

        public string Name => NewLocation.Name;
    }
}
