/*
 * A generic sensor repository with external-id lookup, listing of the sensors under a circuit, and
 * existence checks by Guid or external id.
 */
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Sensors;
using Galvinia.TraceNetCloud.Domain.Interfaces;

namespace Galvinia.TraceNetCloud.Domain.Repositories;

public interface ISensorRepository : IDomainRepository<SensorBase>
{
    SensorBase GetByExternalId(string externalId);
    IEnumerable<SensorBase> FindByCircuitId(Guid circuitId);
    
    bool Exists(Guid sensorId);
    bool Exists(string externalId);
}
