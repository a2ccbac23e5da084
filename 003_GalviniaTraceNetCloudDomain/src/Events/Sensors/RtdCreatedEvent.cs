/*
 * Immutable event carrying one sensor external id, serialized through the shared base class.
 */
namespace Galvinia.TraceNetCloud.Domain.Events.Sensors
{
    public class RtdCreatedEvent : DomainEventBase<RtdCreatedEvent>
    {
        public RtdCreatedEvent(string sensorExternalId)
        {
            SensorExternalId = sensorExternalId;
        }

        public string SensorExternalId { get; }
    }
}
