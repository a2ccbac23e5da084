/*
 * Refreshes the T2000 circuit maps whenever a T2000CircuitMapChangedEvent arrives with a payload
 * that deserializes to a non-null object. The payload's contents are not used beyond that check.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Galvinia.TraceNetCloud.Domain.Events.Circuits;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.TraceNetCloud.Query.Caches.Interfaces;
using Galvinia.Util.Subscribers;

namespace Galvinia.TraceNetCloud.MessageReceiver.DomainEventSubscribers
{
    internal class T2000CircuitMapChangedEventSubscriber : DomainEventSubscriberBase
    {
        private readonly IT2000Mapper _t2000Mapper;

        public T2000CircuitMapChangedEventSubscriber(IT2000Mapper t2000Mapper)
        {
            _t2000Mapper = t2000Mapper;
        }

        private readonly HashSet<string> _subscribedEventNames = new HashSet<string> { "T2000CircuitMapChangedEvent" };
        /// <summary>
        /// Returns a fresh copy on each read, so the stored name set cannot be changed through it.
        /// </summary>
        protected override HashSet<string> SubscribedEventNames => _subscribedEventNames.ToHashSet();

        protected override void HandleInternal(GenesisServerDomainEventMessageV1 message)
        {
            var data = JsonConvert.DeserializeObject<T2000CircuitMapChangedEvent>(message.Payload);

            if (data is null)
                return;

            // The null-conditional call makes a missing mapper a no-op, not an exception.
            _t2000Mapper?.UpdateMaps();
        }
    }
}
