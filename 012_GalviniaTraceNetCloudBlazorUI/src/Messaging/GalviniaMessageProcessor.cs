using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.Interfaces.Processors;

namespace Galvinia.TraceNetCloud.BlazorUI.Messaging;

/// <summary>
/// Hands each received domain event to every domain event subscriber; other messages are ignored.
/// </summary>
public class GalviniaMessageProcessor : IGalviniaMessageProcessor
{
    private readonly List<IDomainEventSubscriber> _domainEventSubscribers;

    public GalviniaMessageProcessor(IEnumerable<IDomainEventSubscriber> domainEventSubscribers)
    {
        _domainEventSubscribers = domainEventSubscribers.ToList();
    }

    public void ProcessMessage(GalviniaMessage message)
    {
        if (message is GenesisServerDomainEventMessageV1 domainEventMessage)
        {
            _domainEventSubscribers.ForEach(s => s.Handle(domainEventMessage));
        }
    }
}
