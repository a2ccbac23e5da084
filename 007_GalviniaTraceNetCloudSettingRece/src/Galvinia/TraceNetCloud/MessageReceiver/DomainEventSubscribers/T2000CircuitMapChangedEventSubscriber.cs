/*
 * Rebuilds the T2000 circuit maps whenever a circuit map changed event arrives. The payload is
 * only checked to see that it deserializes to a non-null event.
 */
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
        /// <summary>
        /// The set names the one event type this subscriber reacts to.
        /// </summary>
        private readonly HashSet<string> _subscribedEventNames = new() { nameof(T2000CircuitMapChangedEvent) };

        public T2000CircuitMapChangedEventSubscriber(IT2000Mapper t2000Mapper)
        {
            _t2000Mapper = t2000Mapper;
        }

        protected override HashSet<string> SubscribedEventNames => _subscribedEventNames.ToHashSet();

        protected override void HandleInternal(GenesisServerDomainEventMessageV1 message)
        {
            var t2500CircuitMapChangedEvent = JsonConvert.DeserializeObject<T2000CircuitMapChangedEvent>(message.Payload);
            // None of the event's fields are read. A non-null result is the only condition needed
            // to rebuild the maps.
            if (t2500CircuitMapChangedEvent is null)
            {
                return;
            }

            // The null-conditional call makes this a no-op when no mapper was injected.
            _t2000Mapper?.UpdateMaps();
        }
    }
}
