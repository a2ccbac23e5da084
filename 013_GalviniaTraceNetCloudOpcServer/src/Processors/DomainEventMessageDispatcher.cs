/*
 * Fans each domain event message out to every subscriber resolved for the current scope.
 */
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.Interfaces.Processors;
using Galvinia.TraceNetCloud.OpcServer.Definitions;

namespace Galvinia.TraceNetCloud.OpcServer.Processors;

public class DomainEventMessageDispatcher : IDomainEventMessageDispatcher
{
    private readonly List<IDomainEventSubscriber> _messageSubscribers;

    public DomainEventMessageDispatcher(IEnumerable<IDomainEventSubscriber> messageSubscribers)
    {
        _messageSubscribers = messageSubscribers.ToList();
    }
    public void DispatchMessage(GenesisServerDomainEventMessageV1 message)
    {
        // Subscribers run in list order; an exception from one propagates, and later subscribers
        // never see the message.
        _messageSubscribers.ForEach(processor => processor.Handle(message));
    }
}
