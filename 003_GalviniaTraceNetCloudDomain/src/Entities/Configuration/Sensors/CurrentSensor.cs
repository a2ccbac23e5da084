/*
 * Models a current sensor as a SensorBase subtype, with a factory that builds a new instance and
 * records a creation event keyed by its external id.
 */
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.SensorMapping;
using Galvinia.TraceNetCloud.Domain.Events.Sensors;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

namespace Galvinia.TraceNetCloud.Domain.Entities.Configuration.Sensors
{
    public class CurrentSensor : SensorBase
    {
        public CurrentSensor(Guid sensorId, Guid circuitId, string sensorName, string externalId, DeviceRegistrationStatus status, bool isAvailable, List<DeviceSensorMapping>? devicesMapped = null) : base(sensorId, circuitId, sensorName, externalId, status, isAvailable, devicesMapped)
        {
        }

        public static CurrentSensor CreateNew(Guid newGuid, Guid circuitCircuitId, string sensorName, string externalId)
        {
            // A new sensor starts NotRegistered and available, and passes no mapping list, so the
            // base receives the null default.
            var sensor = new CurrentSensor(newGuid, circuitCircuitId, sensorName, externalId, DeviceRegistrationStatus.NotRegistered, true);
            sensor.RaiseEvent(new CurrentSensorCreatedEvent(externalId));
            return sensor;
        }
    }
}
