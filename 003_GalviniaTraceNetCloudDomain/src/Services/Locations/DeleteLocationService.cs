/*
 * Deletes a location by id without loading it first. A LocationDeletedEvent is collected only when
 * the repository's Delete returns true; a false result ends the call silently, with no event and
 * no exception.
 */
using System;
using Galvinia.TraceNetCloud.Domain.Services.Locations.Definitions;
using Galvinia.TraceNetCloud.Domain.Events.Locations;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Core.Domain.Events;

namespace Galvinia.TraceNetCloud.Domain.Services.Locations;

public class DeleteLocationService : IDeleteLocationService
{
    private readonly ILocationRepository _locationRepository;
    private readonly IDomainEventCollector _domainEventCollector;
    
    public DeleteLocationService(ILocationRepository locationRepository, 
        IDomainEventCollector domainEventCollector)
    {
        _locationRepository = locationRepository;
        _domainEventCollector = domainEventCollector;
    }

    public void DeleteLocation(Guid locationId)
    {
        if (_locationRepository.Delete(locationId))
        {
            _domainEventCollector.Collect(new LocationDeletedEvent(locationId));
        }
    }
}
