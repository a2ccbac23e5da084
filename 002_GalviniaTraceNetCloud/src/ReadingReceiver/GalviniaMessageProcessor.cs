using System.Collections.Generic;
using System.Linq;
using Galvinia.TraceNetCloud.Domain.Events;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.Interfaces.Processors;

namespace Galvinia.TraceNetCloud.ReadingReceiver;

/// <summary>
/// Routes each incoming message by its runtime type. A domain event message goes to every
/// registered subscriber in list order, a reading message goes to the reading processor, and a
/// message of any other type is ignored.
/// </summary>
public class GalviniaMessageProcessor : IGalviniaMessageProcessor
{
    private readonly IEmbryxMessageProcessor _embryxMessageProcessor;
    private readonly List<IDomainEventSubscriber> _domainEventMessageSubscribers;

    public GalviniaMessageProcessor(IEmbryxMessageProcessor embryxMessageProcessor,
        IEnumerable<IDomainEventSubscriber> domainEventMessageProcessors)
    {
        _embryxMessageProcessor = embryxMessageProcessor;
        // The subscriber list is fixed at construction and never changes afterwards.
        _domainEventMessageSubscribers = domainEventMessageProcessors.ToList();
    }

    public void ProcessMessage(GalviniaMessage message)
    {
        if (message is GenesisServerDomainEventMessageV1 domainEventMessage)
            _domainEventMessageSubscribers.ForEach(p => p.Handle(domainEventMessage));
        else if (message is EmbryxMessage readingMessage) _embryxMessageProcessor.ProcessMessage(readingMessage);
    }
}
