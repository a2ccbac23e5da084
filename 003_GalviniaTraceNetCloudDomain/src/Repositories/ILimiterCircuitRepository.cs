/*
 * A circuit repository variant that adds a lookup of every circuit tied to a limiter id.
 */
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Circuits;
using Galvinia.TraceNetCloud.Domain.Interfaces;

namespace Galvinia.TraceNetCloud.Domain.Repositories;

public interface ILimiterCircuitRepository : IDomainRepository<CircuitBase>
{
    IEnumerable<CircuitBase> FindByLimiterId(Guid limiterId);
}
