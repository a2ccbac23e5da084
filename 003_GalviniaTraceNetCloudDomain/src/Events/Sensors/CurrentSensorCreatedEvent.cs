/*
 * Immutable event carrying one external sensor id, fixed in the constructor and written out by the
 * base ToString.
 */
namespace Galvinia.TraceNetCloud.Domain.Events.Sensors
{
    public class CurrentSensorCreatedEvent : DomainEventBase<CurrentSensorCreatedEvent>
    {
        public CurrentSensorCreatedEvent(string newSensorExternalId)
        {
            NewSensorExternalId = newSensorExternalId;
        }

        public string NewSensorExternalId { get; }
    }
}
