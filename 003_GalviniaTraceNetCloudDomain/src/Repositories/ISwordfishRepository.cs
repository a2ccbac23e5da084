/*
 * A standalone create, read, update and delete store for Swordfish entities, not built on the
 * generic repository, with a batch fetch by a set of Guids.
 */
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.NetworkDevices;

namespace Galvinia.TraceNetCloud.Domain.Repositories;

public interface ISwordfishRepository
{
    void Insert(Swordfish swordfish);
    IEnumerable<Swordfish> GetAll();
    IEnumerable<Swordfish> GetMany(IEnumerable<Guid> swordfishIds);
    void Update(Swordfish swordfish);
    bool Delete(Guid swordfishId);
}
