/*
 * Event that carries a location id with its old and new names. The first constructor argument,
 * named processTagId, is stored as LocationId.
 */
namespace Galvinia.TraceNetCloud.Domain.Events.Locations
{
    public class LocationRenamedEvent : DomainEventBase<LocationRenamedEvent>
    {
        public LocationRenamedEvent(Guid processTagId, string oldName, string newName)
        {
            LocationId = processTagId;
            OldName = oldName;
            NewName = newName;
        }

        public Guid LocationId { get; }
        public string OldName { get; }
        public string NewName { get; }
    }
}
