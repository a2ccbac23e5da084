/*
 * Announces a new circuit by holding the circuit entity and exposing its fields through
 * pass-through properties. The entity itself is excluded from both Newtonsoft and System.Text.Json
 * output, so serializers emit the flattened properties instead.
 */
using System;
using System.Text.Json.Serialization;
using Newtonsoft.Json;

using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Circuits;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

namespace Galvinia.TraceNetCloud.Domain.Events.Circuits
{
    public class CircuitCreatedEvent : DomainEventBase<CircuitCreatedEvent>
    {
        /// <summary>
        /// Settable flag that starts as true; nothing in this class reads it.
        /// </summary>
        public bool TriggerAddChild { get; set; } = true;

        public CircuitCreatedEvent(CircuitBase newCircuit)

        {
            NewCircuit = newCircuit;
        }

        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public CircuitBase NewCircuit { get; }

        /// <summary>
        /// Each of these getters reads the stored entity when called, so it returns the entity's
        /// state at read time rather than at creation, and it throws if the constructor was given
        /// null.
        /// </summary>
        public Guid CircuitId => NewCircuit.CircuitId;

        public string CircuitName => NewCircuit.CircuitName;

        public int CircuitNumber => NewCircuit.CircuitNumber;

        public string ExternalId => NewCircuit.ExternalId;

        public DeviceRegistrationStatus RegistrationStatus => NewCircuit.RegistrationStatus;

        public bool IsAvailable => NewCircuit.IsAvailable;

        public Guid? LimiterId => NewCircuit.LimiterId;

        public Guid ControllerId => NewCircuit.ControllerId;

        public string ProcessTagName => NewCircuit.ProcessTagName;
    }
}
