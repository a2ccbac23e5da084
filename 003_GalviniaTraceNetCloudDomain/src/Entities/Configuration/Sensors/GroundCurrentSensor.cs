/*
 * Models a ground current sensor as a SensorBase subtype, with a factory that builds a new
 * instance and records a creation event keyed by its external id.
 */
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.SensorMapping;
using Galvinia.TraceNetCloud.Domain.Events.Sensors;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

namespace Galvinia.TraceNetCloud.Domain.Entities.Configuration.Sensors
{
    public class GroundCurrentSensor: SensorBase
    {
        /// <summary>
        /// isAvailable is an in parameter, so this constructor cannot reassign it; callers still
        /// pass an ordinary bool.
        /// </summary>
        public GroundCurrentSensor(Guid sensorId, Guid circuitId, string sensorName, string externalId, DeviceRegistrationStatus status, in bool isAvailable, List<DeviceSensorMapping>? devicesMapped = null) : base(sensorId, circuitId, sensorName, externalId, status, isAvailable, devicesMapped)
        {
        }

        public static GroundCurrentSensor CreateNew(Guid newGuid, Guid circuitId, string sensorName, string externalId)
        {
            // New sensors start NotRegistered and available, with no mapping list passed to the
            // base.
            var sensor = new GroundCurrentSensor(newGuid, circuitId, sensorName, externalId, DeviceRegistrationStatus.NotRegistered, true);
            sensor.RaiseEvent(new GroundCurrentSensorCreatedEvent(externalId));
            return sensor;
        }
    }
}
