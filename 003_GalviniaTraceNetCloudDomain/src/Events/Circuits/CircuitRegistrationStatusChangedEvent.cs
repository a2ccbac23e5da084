/*
 * Records a change in a circuit's registration status as the circuit's Guid and external id with
 * the old and new DeviceRegistrationStatus values. Two constructors differ only in whether a
 * transaction time is supplied.
 */
using System;
using Newtonsoft.Json;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

namespace Galvinia.TraceNetCloud.Domain.Events.Circuits
{
    public class CircuitRegistrationStatusChangedEvent : DomainEventBase<CircuitRegistrationStatusChangedEvent>
    {
        /// <summary>
        /// This overload leaves TransactionDate at default(DateTimeOffset), which is
        /// DateTimeOffset.MinValue.
        /// </summary>
        public CircuitRegistrationStatusChangedEvent(Guid circuitId, string externalId,

            DeviceRegistrationStatus oldValue, DeviceRegistrationStatus newValue)
        {
            CircuitId = circuitId;
            ExternalId = externalId;
            OldValue = oldValue;
            NewValue = newValue;
        }

        /// <summary>
        /// Use this overload when the time of the change is known; the date is stored exactly as
        /// given.
        /// </summary>
        public CircuitRegistrationStatusChangedEvent(Guid circuitId, string externalId,
            DeviceRegistrationStatus oldValue, DeviceRegistrationStatus newValue, DateTimeOffset transactionDate)
        {
            CircuitId = circuitId;
            ExternalId = externalId;
            OldValue = oldValue;
            NewValue = newValue;
            TransactionDate = transactionDate;
        }

        public Guid CircuitId { get; }

        public string ExternalId { get; }

        public DeviceRegistrationStatus OldValue { get; }

        public DeviceRegistrationStatus NewValue { get; }

        public DateTimeOffset TransactionDate { get; }
    }
}
