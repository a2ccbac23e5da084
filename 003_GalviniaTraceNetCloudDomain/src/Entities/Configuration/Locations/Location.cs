/*
 * Represents a named location whose creation and renames are announced as domain events. CreateNew
 * builds the location and raises a created event. Rename changes the name only when it differs and
 * raises an event carrying both the old and new names.
 */
using System;
using Galvinia.TraceNetCloud.Core.Domain;
using Galvinia.TraceNetCloud.Domain.Events.Locations;
using Galvinia.TraceNetCloud.Domain.Interfaces;

namespace Galvinia.TraceNetCloud.Domain.Entities.Configuration.Locations
{
    public class Location : DomainEntityBase, IRenamable
    {
        public Location(Guid locationId, string name)
        {
            LocationId = locationId;
            Name = name;
        }

        public Guid LocationId { get; }
        public string Name { get; private set; }
        /// <summary>
        /// The panelId and panelName arguments become the location's id and name.
        /// </summary>
        public static Location CreateNew(Guid panelId, string panelName)
        {
            var location = new Location(panelId, panelName);
            location.RaiseEvent(new LocationCreatedEvent(location));
            return location;
        }

        public void Rename(string newName)
        {
            // Equal names return early, so no rename event is raised.
            if (Name == newName)
            {
                return;
            }

            var oldName = Name;
            Name = newName;
            RaiseEvent(new LocationRenamedEvent(LocationId, oldName, newName));
        }
    }
}
