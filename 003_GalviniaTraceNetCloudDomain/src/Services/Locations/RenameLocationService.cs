/*
 * Renames a location. It loads the entity by id and applies the new name through the entity. Only
 * if the entity then reports changes is it saved and its pending events collected. Exceptions are
 * written to the console and rethrown.
 */
using System;
using Galvinia.TraceNetCloud.Domain.Services.Locations.Definitions;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Core.Domain.Events;

namespace Galvinia.TraceNetCloud.Domain.Services.Locations;

public class RenameLocationService : IRenameLocationService
{
    private readonly ILocationRepository _locationRepository;
    private readonly IDomainEventCollector _domainEventCollector;
    
    public RenameLocationService(ILocationRepository locationRepository, 
        IDomainEventCollector domainEventCollector)
    {
        _locationRepository = locationRepository;
        _domainEventCollector = domainEventCollector;
    }
    
    public void RenameLocation(Guid locationId, string newLocationName)
    {
        try
        {
            var location = _locationRepository.GetById(locationId);
            location.Rename(newLocationName);

            // With no changes the method returns before Update, so there is no repository write
            // and no events are collected.
            if (!location.HasChanges)
            {
                return;
            }
            
            _locationRepository.Update(location);
            _domainEventCollector.Collect(location.GetPendingEvents());
        }
        catch (Exception e)
        {
            Console.WriteLine(e);
            throw;
        }
    }
}
