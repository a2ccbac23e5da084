using System;

using Newtonsoft.Json;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Sensors;

namespace Galvinia.TraceNetCloud.Domain.Events.Sensors
{
    public class SensorDeletedEvent : DomainEventBase<SensorDeletedEvent>
    {
        public SensorDeletedEvent(SensorBase deletedSensor)
        {
            DeletedSensor = deletedSensor;
        }

        /// <summary>
        /// We use JsonIgnore because we have the need to convert the event to a string via ToString() and this
        /// method doesn't allow references to loops.
        /// </summary>
        [JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public SensorBase DeletedSensor { get; }

        /// <summary>
        /// Read from the deleted sensor on access; a null sensor throws when serialized.
        /// </summary>
        public Guid SensorId => DeletedSensor.SensorId;
        public string SensorName => DeletedSensor.SensorName;
        public Guid CircuitId => DeletedSensor.CircuitId;
        public string ExternalId => DeletedSensor.ExternalId;
    }
}
