/*
 * Rebuilds the T2000 maps whenever a circuit map change event arrives. The payload is deserialized
 * only to check that it is not null, and none of its fields are read. Any non-null event triggers
 * a full UpdateMaps call on the injected mapper.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Domain.Events.Circuits;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.TraceNetCloud.Query.Caches.Interfaces;
using Galvinia.Util.Subscribers;

namespace Galvinia.TraceNetCloud.MessageReceiver.DomainEventSubscribers
{
    internal class T2000CircuitMapChangedEventSubscriber : DomainEventSubscriberBase
    {
        private readonly IT2000Mapper _t2000Mapper;

        private readonly HashSet<string> _subscribedEventNames = new(new[]
        {
            typeof(T2000CircuitMapChangedEvent).Name
        });

        public T2000CircuitMapChangedEventSubscriber(IT2000Mapper t2000Mapper)
        {
            _t2000Mapper = t2000Mapper;
        }

        protected override HashSet<string> SubscribedEventNames => _subscribedEventNames.ToHashSet();

        protected override void HandleInternal(GenesisServerDomainEventMessageV1 message)
        {
            T2000CircuitMapChangedEvent @event = JsonConvert.DeserializeObject<T2000CircuitMapChangedEvent>(message.Payload);

            if (@event == null)
            {
                return;
            }

            // The call is null-conditional, so when no mapper is injected the event is accepted
            // but nothing is updated.
            _t2000Mapper?.UpdateMaps();
        }
    }
}
