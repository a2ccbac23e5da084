/*
 * Declares DeleteSensor in two forms: one takes a Guid id, the other an already loaded SensorBase
 * entity.
 */
using System;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Sensors;

namespace Galvinia.TraceNetCloud.Domain.Services.Sensors.Definitions
{
    public interface IDeleteSensorService
    {
        void DeleteSensor(Guid sensorId);

        void DeleteSensor(SensorBase circuitCurrentSensor);
    }
}
