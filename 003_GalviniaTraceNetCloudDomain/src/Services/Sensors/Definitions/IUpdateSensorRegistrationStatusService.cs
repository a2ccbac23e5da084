/*
 * Declares setting a sensor's DeviceRegistrationStatus. One overload finds the sensor by string
 * external id, the other by Guid id.
 */
using System;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

namespace Galvinia.TraceNetCloud.Domain.Services.Sensors.Definitions
{
    public interface IUpdateSensorRegistrationStatusService
    {
        void UpdateSensor(string externalId, DeviceRegistrationStatus newStatus);

        void UpdateSensor(Guid sensorId, DeviceRegistrationStatus newStatus);
    }
}
