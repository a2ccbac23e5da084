/*
 * Announces removal of a device-to-sensor mapping, identified only by the device Guid and the
 * sensor Guid, both fixed at construction.
 */
using System;
using Galvinia.TraceNetCloud.Domain.Events;

namespace Galvinia.TraceNetCloud.Domain.Events.DTMs
{
    public class DeviceSensorMappingRemovedEvent : DomainEventBase<DeviceSensorMappingRemovedEvent>
    {
        public DeviceSensorMappingRemovedEvent(Guid deviceId, Guid sensorId)
        {
            DeviceId = deviceId;
            SensorId = sensorId;
        }

        public Guid DeviceId { get; }
        public Guid SensorId { get; }
    }
}
