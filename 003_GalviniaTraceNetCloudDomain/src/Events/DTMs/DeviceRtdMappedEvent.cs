/*
 * Immutable event that holds a device id, a sensor id and a sensor index. The constructor sets all
 * three once, and get-only properties expose them.
 */
namespace Galvinia.TraceNetCloud.Domain.Events.DTMs
{
    public class DeviceRtdMappedEvent : DomainEventBase<DeviceRtdMappedEvent>
    {
        public DeviceRtdMappedEvent(Guid deviceId, Guid sensorId, int sensorIndex)
        {
            SensorId = sensorId;
            SensorIndex = sensorIndex;
            DeviceId = deviceId;
        }
        public Guid DeviceId { get; }
        public Guid SensorId { get; }
        public int SensorIndex { get; }
    }
}
