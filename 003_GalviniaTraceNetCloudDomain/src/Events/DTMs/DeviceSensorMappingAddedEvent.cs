/*
 * Announces a new device-to-sensor mapping by carrying the mapping entity itself. Unlike other
 * events, it has no JsonIgnore attribute, so the entity is part of any serialized form.
 */
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.SensorMapping;
using Galvinia.TraceNetCloud.Domain.Events;

namespace Galvinia.TraceNetCloud.Domain.Events.DTMs
{
    public class DeviceSensorMappingAddedEvent : DomainEventBase<DeviceSensorMappingAddedEvent>
    {
        public DeviceSensorMappingAddedEvent(DeviceSensorMapping mapping)
        {
            DTMMapping = mapping;
        }

        public DeviceSensorMapping DTMMapping { get; }
    }
}
