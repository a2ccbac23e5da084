/*
 * Stores Iso records per device. Unlike the Guid-keyed repositories, it addresses a single Iso by
 * a long id.
 */
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Iso;

namespace Galvinia.TraceNetCloud.Domain.Repositories;

public interface IIsoRepository
{
    void Insert(Iso newIso);
    IEnumerable<Iso> GetIsosForDevice(Guid deviceId);

    Iso GetIso(long isoId);
    void Update(Iso currentIso);
    bool Delete(long isoId);
}
