/*
 * Models an RTD as a SensorBase subtype that, unlike the other sensors, can carry an optional
 * parent device id. Both factories build an instance that starts NotRegistered and available, and
 * raise the same creation event keyed by the external id.
 */
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.SensorMapping;
using Galvinia.TraceNetCloud.Domain.Events.Sensors;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

namespace Galvinia.TraceNetCloud.Domain.Entities.Configuration.Sensors
{
    public class RTD : SensorBase
    {
        /// <summary>
        /// parentDeviceId defaults to null, so existing callers that omit it produce an RTD with no
        /// parent.
        /// </summary>
        public RTD(Guid sensorId, Guid circuitId, string sensorName, string externalId, DeviceRegistrationStatus status, bool isAvailable, List<DeviceSensorMapping>? devicesMapped = null, Guid? parentDeviceId = null) : base(sensorId, circuitId, sensorName, externalId, status, isAvailable, devicesMapped, parentDeviceId)
        {
        }

        public static RTD CreateNew(Guid newGuid, Guid circuitId, string sensorName, string externalId)
        {
            var rtdDevice = new RTD(newGuid, circuitId, sensorName, externalId, DeviceRegistrationStatus.NotRegistered, true);
            rtdDevice.RaiseEvent(new RtdCreatedEvent(externalId));
            return rtdDevice;
        }

        public static RTD CreateNew(Guid newGuid, Guid circuitId, string sensorName, string externalId, Guid parentId)
        {
            // The mapping list must be passed explicitly as null to reach the parentDeviceId
            // position.
            var rtdDevice = new RTD(newGuid, circuitId, sensorName, externalId, DeviceRegistrationStatus.NotRegistered, true, null, parentId);
            rtdDevice.RaiseEvent(new RtdCreatedEvent(externalId));
            return rtdDevice;
        }
    }
}
