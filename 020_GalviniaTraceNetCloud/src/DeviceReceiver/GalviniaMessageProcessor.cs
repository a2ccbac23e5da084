/*
 * Routes each incoming message by its runtime type. Domain event messages go to every registered
 * subscriber in turn, and embryx messages go to the single embryx processor. Any other message
 * type is ignored.
 */
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.Interfaces.Processors;

namespace Galvinia.TraceNetCloud.DeviceReceiver;

public class GalviniaMessageProcessor : IGalviniaMessageProcessor
{
    private readonly IEmbryxMessageProcessor _embryxMessageProcessor;
    private readonly List<IDomainEventSubscriber> _domainEventMessageSubscribers;
    
    public GalviniaMessageProcessor(IEmbryxMessageProcessor embryxMessageProcessor, IEnumerable<IDomainEventSubscriber> domainEventMessageProcessors)
    {
        _embryxMessageProcessor = embryxMessageProcessor;
        // The injected sequence is copied into a list once, at construction, so it is not
        // re-enumerated per message.
        _domainEventMessageSubscribers = domainEventMessageProcessors.ToList();
    }
    
    public void ProcessMessage(GalviniaMessage message)
    {
        if (message is GenesisServerDomainEventMessageV1 domainEventMessage)
        {
            _domainEventMessageSubscribers.ForEach(p => p.Handle(domainEventMessage));
        }
        else if (message is EmbryxMessage embryxMessage)
        {
            _embryxMessageProcessor.ProcessMessage(embryxMessage);
        }
    }
}
