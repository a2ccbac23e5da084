/*
 * Records a change in a controller's registration status: its Guid and external id, the old and
 * new DeviceRegistrationStatus values, and the transaction time.
 */
using System;
using Newtonsoft.Json;
using Galvinia.TraceNetCloud.Domain.Events;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

namespace Galvinia.TraceNetCloud.Domain.Events.Controllers
{
    public class ControllerRegistrationStatusChangedEvent : DomainEventBase<ControllerRegistrationStatusChangedEvent>
    {
        /// <summary>
        /// Unlike the circuit counterpart, this class has only a constructor that takes a
        /// transaction date, so TransactionDate always holds the caller's value.
        /// </summary>
        public ControllerRegistrationStatusChangedEvent(Guid controllerId, string externalId,
            DeviceRegistrationStatus oldValue, DeviceRegistrationStatus newValue, DateTimeOffset transactionDate)
        {
            ControllerId = controllerId;
            ExternalId = externalId;
            OldValue = oldValue;
            NewValue = newValue;
            TransactionDate = transactionDate;
        }

        public Guid ControllerId { get; }

        public string ExternalId { get; }

        public DeviceRegistrationStatus OldValue { get; }

        public DeviceRegistrationStatus NewValue { get; }

        public DateTimeOffset TransactionDate { get; }
    }
}
