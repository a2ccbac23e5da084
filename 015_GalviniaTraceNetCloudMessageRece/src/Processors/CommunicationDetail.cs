/*
 * Holds the last known communication time and the availability flag for one device id. Its update
 * methods return the same instance, so they can be used directly inside dictionary update lambdas.
 * The stored date only ever moves forward.
 */
using System;

namespace Galvinia.TraceNetCloud.MessageReceiver.Processors
{
    public class CommunicationDetail
    {
        /// <summary>
        /// Starts at creation time unless a last communication date is given to the constructor.
        /// </summary>
        private DateTimeOffset _lastCommunicationDate = DateTimeOffset.UtcNow;

        public bool IsAvailable { get; private set; } = true;
        
        /// <summary>
        /// Entries built from a message keep the default availability of true.
        /// </summary>
        public CommunicationDetail(string externalId, DateTimeOffset lastCommunicationDate)
        {
            ExternalId = externalId;
            _lastCommunicationDate = lastCommunicationDate;
        }

        public CommunicationDetail(string externalId, bool isAvailable)
        {
            ExternalId = externalId;
            IsAvailable = isAvailable;
        }

        public string ExternalId { get; }
        
        public DateTimeOffset LastCommunicationDate
        {
            get => _lastCommunicationDate;
            // A date that is not later than the stored one is ignored. For example, with 10:05
            // stored, an incoming 10:03 keeps 10:05, so late or out-of-order messages cannot roll
            // the date back.
            private set => _lastCommunicationDate = value > _lastCommunicationDate ? value : _lastCommunicationDate;
        }

        public CommunicationDetail UpdateDate(DateTimeOffset newDate)
        {
            LastCommunicationDate = newDate;

            return this;
        }

        public CommunicationDetail UpdateAvailability(bool newAvailability)
        {
            IsAvailable = newAvailability;

            return this;
        }
    }
}
