/*
 * Event that carries only the id of a location, set once in the constructor and exposed read-only.
 */
namespace Galvinia.TraceNetCloud.Domain.Events.Locations
{
    public class LocationDeletedEvent : DomainEventBase<LocationDeletedEvent>
    {
        public LocationDeletedEvent(Guid locationId)
        {
            LocationId = locationId;
        }

        public Guid LocationId { get; }
    }
}
