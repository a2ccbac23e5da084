/*
 * Builds the plain circuit kind of CircuitBase and passes every constructor argument to the base
 * class unchanged. CreateNew is the path for a brand-new circuit: it fills empty defaults, marks
 * the circuit NotRegistered and available, then raises CircuitCreatedEvent for it.
 */
using System;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Sensors;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Domain.Events.Circuits;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

namespace Galvinia.TraceNetCloud.Domain.Entities.Configuration.Circuits
{
    public class Circuit : CircuitBase
    {
        /// <summary>
        /// Registration status and availability are taken as given and no event is raised, so this
        /// constructor fits rebuilding a circuit whose state already exists.
        /// </summary>
        public Circuit(Guid circuitId, Guid controllerId, string circuitName, int circuitNumber,
            string externalId, IEnumerable<CircuitSetting> settings, CurrentSensor currentSensor,
            GroundCurrentSensor groundCurrentSensor, IEnumerable<RTD> temperatureSensors, ControllerBase limiterDevice,
            string processTagName, DeviceRegistrationStatus registrationStatus, bool isAvailable)
            : base(circuitId, controllerId, circuitName, circuitNumber, externalId, settings, currentSensor, groundCurrentSensor, temperatureSensors,
            limiterDevice, processTagName, registrationStatus, isAvailable)
        { }
        /// <summary>
        /// Reports DeviceType.Circuit as this subclass's circuit type.
        /// </summary>
        protected override DeviceType CircuitType => DeviceType.Circuit;

        public static Circuit CreateNew(Guid circuitId, Guid controllerId, string circuitName, int circuitNumber
            , string externalId
            , IEnumerable<CircuitSetting> controllerDefaultCircuitSettings
            , CurrentSensor currentSensor, GroundCurrentSensor groundCurrentSensor
            , IEnumerable<RTD> temperatureSensors, ControllerBase limiterDevice, string processTagName)
        {
            // A null settings list or null temperature sensor list becomes an empty list, so the
            // base never receives null for those two. The current sensor, ground current sensor
            // and limiter device pass through as given, null included.
            var newEntity = new Circuit(circuitId, controllerId, circuitName, circuitNumber, externalId,
                controllerDefaultCircuitSettings ?? new List<CircuitSetting>(),
                currentSensor, groundCurrentSensor, temperatureSensors ?? new List<RTD>(), limiterDevice,
                processTagName, DeviceRegistrationStatus.NotRegistered, true);

            // The event is raised only after the constructor returns, so it wraps the fully built
            // entity.
            newEntity.RaiseEvent(new CircuitCreatedEvent(newEntity));

            return newEntity;
        }
    }
}
