using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Locations;

namespace Galvinia.TraceNetCloud.Domain.Repositories;

/// <summary>
/// Locations carry no domain events, so this repository acts on the entity directly.
/// </summary>
public interface ILocationRepository
{
    void Insert(Location newLocation);
    Location GetById(Guid locationId, bool loadChildren = true);
    Location GetByName(string locationName);
    IEnumerable<Location> GetAll();
    void Update(Location location);
    bool Delete(Guid locationId);
}
