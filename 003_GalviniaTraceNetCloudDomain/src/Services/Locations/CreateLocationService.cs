/*
 * Creates a location from a caller-supplied id and name, inserts it, and then collects the events
 * the new entity has pending. Exceptions are written to the console and rethrown.
 */
using System;
using Galvinia.TraceNetCloud.Domain.Services.Locations.Definitions;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Locations;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Core.Domain.Events;

namespace Galvinia.TraceNetCloud.Domain.Services.Locations;

public class CreateLocationService: ICreateLocationService
{

    private readonly ILocationRepository _locationRepository;
    private readonly IDomainEventCollector _domainEventCollector;
    
    public CreateLocationService(ILocationRepository locationRepository, 
        IDomainEventCollector domainEventCollector)
    {
        _locationRepository = locationRepository;
        _domainEventCollector = domainEventCollector;
    }

    public void CreateLocation(Guid locationId, string locationName)
    {
        try
        {
            var newLocation = Location.CreateNew(locationId, locationName);
            _locationRepository.Insert(newLocation);
            // Events are collected only after Insert returns, so a failed insert throws before any
            // event is gathered.
            _domainEventCollector.Collect(newLocation.GetPendingEvents());
        }
        catch (Exception e)
        {
            Console.WriteLine(e);
            throw;
        }
    }
}
