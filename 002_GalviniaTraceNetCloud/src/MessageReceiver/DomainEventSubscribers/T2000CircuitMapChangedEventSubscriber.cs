/*
 * Listens for circuit map change domain events and, when the payload deserializes to a non-null
 * event, asks the injected mapper to rebuild its maps. None of the event's fields are read, so the
 * event only acts as a trigger.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Galvinia.TraceNetCloud.Domain.Events.Circuits;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.TraceNetCloud.Query.Caches.Interfaces;
using Galvinia.Util.Subscribers;

namespace Galvinia.TraceNetCloud.MessageReceiver.DomainEventSubscribers;

internal class T2000CircuitMapChangedEventSubscriber : DomainEventSubscriberBase
{
    private readonly IT2000Mapper _t2000Mapper;

    // Which events do we even need to see?
    private readonly HashSet<string> _subscribedEventNames = new() { nameof(T2000CircuitMapChangedEvent) };

    public T2000CircuitMapChangedEventSubscriber(IT2000Mapper t2000Mapper)
    {
        _t2000Mapper = t2000Mapper;
    }

    /// <summary>
    /// Returns a new copy on every read, so a caller that changes the returned set cannot change
    /// this subscriber's own list.
    /// </summary>
    protected override HashSet<string> SubscribedEventNames => _subscribedEventNames.ToHashSet();

    protected override void HandleInternal(GenesisServerDomainEventMessageV1 message)
    {
        var evt = JsonConvert.DeserializeObject<T2000CircuitMapChangedEvent>(message.Payload);
        if (evt is not null) _t2000Mapper?.UpdateMaps();
    }
}
