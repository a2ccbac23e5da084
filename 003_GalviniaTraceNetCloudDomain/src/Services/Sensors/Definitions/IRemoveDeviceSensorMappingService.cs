/*
 * Declares removing the existing mapping between a device id and a sensor id.
 */
using System;

namespace Galvinia.TraceNetCloud.Domain.Services.Sensors.Definitions
{
    public interface IRemoveDeviceSensorMappingService
    {
        void RemoveExistingDeviceSensorMapping(Guid deviceId, Guid sensorId);
    }
}
