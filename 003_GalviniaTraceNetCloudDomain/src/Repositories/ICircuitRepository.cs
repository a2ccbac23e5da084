using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Circuits;
using Galvinia.TraceNetCloud.Domain.Interfaces;

namespace Galvinia.TraceNetCloud.Domain.Repositories;

/// <summary>
/// Circuits can be found by Guid or by external id; both Exists overloads cover the two keys.
/// </summary>
public interface ICircuitRepository : IDomainRepository<CircuitBase>
{
    /// <summary>
    /// This API loads an aggregate containing Circuit as root entity and optionally the associated child entities
    /// of settings and alarm subscription
    /// </summary>
    /// <param name="externalId"></param>
    /// <param name="loadChildren"></param>
    /// <returns></returns>
    CircuitBase GetByExternalId(string externalId, bool loadChildren = true);

    /// <summary>
    /// Returns every circuit under the controller; the result can be empty.
    /// </summary>
    IEnumerable<CircuitBase> FindByControllerId(Guid controllerId);

    /// <summary>
    /// Maps the internal Guid to the external id used in device messages.
    /// </summary>
    string GetExternalId(Guid circuitId);

    bool Exists(string externalId);
    bool Exists(Guid circuitId);
}
