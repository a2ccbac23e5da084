/*
 * A generic repository for DeviceSensorMapping links with explicit save and remove operations.
 * Lookups work from either side of the link, by sensor id or by device id.
 */
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.SensorMapping;
using Galvinia.TraceNetCloud.Domain.Interfaces;

namespace Galvinia.TraceNetCloud.Domain.Repositories;

public interface IDeviceSensorMappingRepository : IDomainRepository<DeviceSensorMapping>
{
    void SaveSensorMap(DeviceSensorMapping sensorMappings);
    void RemoveSensorMap(DeviceSensorMapping sensorMapping);
    IEnumerable<DeviceSensorMapping> GetMapsBySensorId(Guid sensorId);
    IEnumerable<DeviceSensorMapping> GetMapsByDeviceId(Guid deviceId);
}
