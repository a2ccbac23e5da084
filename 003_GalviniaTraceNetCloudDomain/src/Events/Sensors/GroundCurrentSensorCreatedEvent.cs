/*
 * Immutable event carrying one external sensor id, set in the constructor and serialized through
 * the shared base class.
 */
namespace Galvinia.TraceNetCloud.Domain.Events.Sensors
{
    public class GroundCurrentSensorCreatedEvent : DomainEventBase<GroundCurrentSensorCreatedEvent>
    {
        public GroundCurrentSensorCreatedEvent(string newSensorExternalId)
        {
            NewSensorExternalId = newSensorExternalId;
        }

        public string NewSensorExternalId { get; }
    }
}
