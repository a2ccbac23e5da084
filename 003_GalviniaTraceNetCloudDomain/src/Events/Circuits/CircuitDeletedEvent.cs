/*
 * Announces a circuit deletion by circuit Guid and external id. These are plain settable
 * properties, so they stay in the serialized form while the entity is ignored.
 */
using System;
using System.Text.Json.Serialization;
using Newtonsoft.Json;

using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Circuits;

namespace Galvinia.TraceNetCloud.Domain.Events.Circuits
{
    public class CircuitDeletedEvent : DomainEventBase<CircuitDeletedEvent>
    {
        public bool TriggerRemoveChild { get; set; } = true;

        /// <summary>
        /// Leaves CircuitId as Guid.Empty and ExternalId as null for a serializer or caller to
        /// fill.
        /// </summary>
        public CircuitDeletedEvent()
        {
        }

        /// <summary>
        /// Copies the id and external id out of the entity at once, so they serialize even though
        /// the entity does not.
        /// </summary>
        public CircuitDeletedEvent(CircuitBase deletedCircuit)
        {
            DeletedCircuit = deletedCircuit;
            CircuitId = deletedCircuit.CircuitId;
            ExternalId = deletedCircuit.ExternalId;
        }

        /// <summary>
        /// Used when only the ids are at hand; no entity is kept.
        /// </summary>
        public CircuitDeletedEvent(Guid circuitId, string externalId)
        {
            CircuitId = circuitId;
            ExternalId = externalId;
        }

        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        private CircuitBase DeletedCircuit { get; }

        public Guid CircuitId { get; set; }
        public string ExternalId { get; set; }
    }
}
