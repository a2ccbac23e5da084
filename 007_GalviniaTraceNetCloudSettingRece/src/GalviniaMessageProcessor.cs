/*
 * Sends each incoming message on by its runtime type. Domain event messages go to every registered
 * subscriber, and Embryx messages go to the single Embryx processor.
 */
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.Interfaces.Processors;

namespace Galvinia.TraceNetCloud.SettingReceiver
{
    public class GalviniaMessageProcessor : IGalviniaMessageProcessor
    {
        private readonly IEmbryxMessageProcessor _embryxMessageProcessor;
        private readonly List<IDomainEventSubscriber> _domainEventMessageSubscribers;

        public GalviniaMessageProcessor(IEmbryxMessageProcessor embryxMessageProcessor, IEnumerable<IDomainEventSubscriber> domainEventMessageProcessors)
        {
            _embryxMessageProcessor = embryxMessageProcessor;
            // Enumerates the injected subscribers once, so every message reaches the same list of
            // instances.
            _domainEventMessageSubscribers = domainEventMessageProcessors.ToList();
        }

        public void ProcessMessage(GalviniaMessage message)
        {
            // A message of any other type matches neither case and is dropped without logging.
            switch (message)
            {
                case GenesisServerDomainEventMessageV1 domainEventMessage:
                    // Each subscriber gets every domain event in registration order. An exception
                    // from one subscriber stops delivery to the ones after it.
                    _domainEventMessageSubscribers.ForEach(p => p.Handle(domainEventMessage));
                    return;
                case EmbryxMessage embryxMessage:
                    _embryxMessageProcessor.ProcessMessage(embryxMessage);
                    break;
            }
        }
    }
}
