/*
 * A limiter repository that can also find the limiter serving a circuit, with child loading chosen
 * by the caller.
 */
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Interfaces;

namespace Galvinia.TraceNetCloud.Domain.Repositories;

public interface ILimiterRepository : IDomainRepository<Limiter>
{
    Limiter GetByCircuit(Guid circuitId, bool loadChildren);
}
