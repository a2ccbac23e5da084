/*
 * Rebuilds the T2000 maps whenever a circuit map changed event arrives. The payload is
 * deserialized only to confirm it is non-null; none of its fields are used.
 */
using Newtonsoft.Json;
using Galvinia.TraceNetCloud.Domain.Events.Circuits;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.TraceNetCloud.Query.Caches.Interfaces;
using Galvinia.Util.Subscribers;

namespace Galvinia.TraceNetCloud.MessageReceiver.DomainEventSubscribers;

internal class T2000CircuitMapChangedEventSubscriber : DomainEventSubscriberBase
{
    private readonly IT2000Mapper _t2000Mapper;

    private readonly HashSet<string> _subscribedEventNames =
    [
      typeof(T2000CircuitMapChangedEvent).Name
    ];

    public T2000CircuitMapChangedEventSubscriber(IT2000Mapper t2000Mapper)
    {
      _t2000Mapper = t2000Mapper;
    }

    /// <summary>
    /// Returns a fresh copy of the subscribed names on each access.
    /// </summary>
    protected override HashSet<string> SubscribedEventNames => _subscribedEventNames.ToHashSet();

    protected override void HandleInternal(GenesisServerDomainEventMessageV1 message)
    {
        var t2000CircuitMapChangedEvent = JsonConvert.DeserializeObject<T2000CircuitMapChangedEvent>(message.Payload);
        if (t2000CircuitMapChangedEvent == null) return;
        
        // The null-conditional call skips the update if no mapper was injected.
        _t2000Mapper?.UpdateMaps();
    }
}
