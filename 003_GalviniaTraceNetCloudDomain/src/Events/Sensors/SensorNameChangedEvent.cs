/*
 * Immutable event recording a sensor's id with both its old and new names, so the JSON from
 * ToString shows the whole change.
 */
using System;

namespace Galvinia.TraceNetCloud.Domain.Events.Sensors
{
    public class SensorNameChangedEvent : DomainEventBase<SensorNameChangedEvent>
    {
        public SensorNameChangedEvent(Guid sensorId, string oldName, string newName)
        {
            SensorId = sensorId;
            OldName = oldName;
            NewName = newName;
        }

        public Guid SensorId { get; }
        public string OldName { get; }
        public string NewName { get; }
    }
}
