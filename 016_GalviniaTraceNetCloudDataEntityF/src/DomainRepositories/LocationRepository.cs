/*
 * Reads and writes locations through the current EF context, soft-deleting them by stamping
 * TerminateDate instead of removing rows. Every read filters out rows whose TerminateDate is set,
 * so a terminated location no longer appears anywhere. Each write calls SaveChanges at once, so
 * every call commits separately. Delete first detaches the location from network devices whose
 * device is still active, then terminates the location.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galvinia.TraceNetCloud.Core.Exceptions;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Data.EntityFramework.Entities;
using Galvinia.TraceNetCloud.Data.EntityFramework.UnitOfWork.Definitions;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Locations;
using Galvinia.TraceNetCloud.Domain.Repositories;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.DomainRepositories
{
    public class LocationRepository : ILocationRepository
    {
        private readonly IEfContextProvider _contextProvider;
        private readonly IUserProvider _userProvider;

        public LocationRepository(IEfContextProvider contextProvider, IUserProvider userProvider)
        {
            _contextProvider = contextProvider;
            _userProvider = userProvider;
        }

        public void Insert(Location newLocation)
        {
            var context = _contextProvider.CurrentContext;
            var location = new LocationEF
            {
                LocationId = newLocation.LocationId, Name = newLocation.Name
            };
            // The new row starts with no TerminateDate, so it is visible to all the reads below.
            context.Location.Add(location);
            context.SaveChanges();
        }

        public Location GetById(Guid locationId, bool loadChildren)
        {
            var loc = _contextProvider.CurrentContext.Location
                                      .FirstOrDefault(i => i.LocationId == locationId && i.TerminateDate == null);

            if (loc == null)
            {
                // The B format specifier prints the GUID inside braces in the message.
                throw new EntityNotFoundException($"Location with ID {locationId:B} was not found.");
            }

            // Only the ID and name are copied into the domain entity.
            var result = new Location(loc.LocationId, loc.Name);

            return result;
        }

        public Location GetByName(string locationName)
        {
            var loc = _contextProvider.CurrentContext.Location
                                      .FirstOrDefault(i => i.Name.Equals(locationName) && i.TerminateDate == null);

            if (loc == null)
            {
                throw new EntityNotFoundException("No Location named '" + locationName + "' was found.");
            }

            var result = new Location(loc.LocationId, loc.Name);

            return result;
        }

        public void Update(Location location)
        {
            if (location == null)
            {
                throw new ArgumentNullException(nameof(location));
            }

            // An unchanged location returns early and touches no database state.
            if (!location.HasChanges)
            {
                return;
            }

            var context = _contextProvider.CurrentContext;
            // Single throws if no row or more than one row has this ID, and it does not filter on
            // TerminateDate, so terminated locations can still be renamed.
            var loc = context.Location.Single(s => s.LocationId.Equals(location.LocationId));
            loc.Name = location.Name;
            // Marking the whole entry Modified makes EF write every mapped column, not only Name.
            context.Entry(loc).State = Microsoft.EntityFrameworkCore.EntityState.Modified;
            context.SaveChanges();
        }

        public bool Delete(Guid locationId)
        {
            var context = _contextProvider.CurrentContext;
            // A location already terminated is still found here, so its TerminateDate is stamped
            // again.
            var loc = context.Location.SingleOrDefault(i => i.LocationId == locationId);

            if (loc == null)
            {
                return false;
            }

            // Need to remove any locations that have been assigned to network devices.
            var networkDevicesWithLocation = from n in context.NetworkDevice
                join d in context.Device on n.NetworkDeviceId equals d.DeviceId
                where d.EndDate == null && n.LocationId == locationId
                select n;

            // Enumerating runs the join against the database, and each matched network device
            // loses its location.
            foreach (var networkDevice in networkDevicesWithLocation)
            {
                networkDevice.LocationId = null;
                context.Update(networkDevice);
            }

            context.SaveChanges();

            // The query is deferred, so Any runs it again after the save and throws only if active
            // devices still reference this location.
            if (networkDevicesWithLocation.Any())
            {
                throw new Exception("Can't delete NetworkDevice because one or more Network Devices still reference it.");
            }

            // Setting TerminateDate rather than removing the row keeps the record while hiding it
            // from every read that filters on TerminateDate.
            loc.TerminateDate = DateTimeOffset.UtcNow;
            context.Entry(loc).State = Microsoft.EntityFrameworkCore.EntityState.Modified;

            context.SaveChanges();
            return true;
        }

        public IEnumerable<Location> GetAll()
        {
            // The query stays deferred, so each enumeration of the result queries the database
            // again and needs the context to still be live.
            var locations = from i in _contextProvider.CurrentContext.Location
                where i.TerminateDate == null
                select new Location(i.LocationId, i.Name);
            return locations;
        }
    }
}
