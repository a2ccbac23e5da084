/*
 * Routes each incoming domain message by its runtime type. Domain event messages go to every
 * registered subscriber in registration order, Embryx messages go to the one Embryx processor, and
 * any other message type is ignored without error.
 */
using System.Collections.Generic;
using System.Linq;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.Interfaces.Processors;

namespace Galvinia.TraceNetCloud.MessageReceiver
{
    public class GalviniaMessageProcessor : IGalviniaMessageProcessor
    {
        private readonly IEmbryxMessageProcessor _embryxMessageProcessor;
        private readonly List<IDomainEventSubscriber> _domainEventMessageSubscribers;

        public GalviniaMessageProcessor(IEmbryxMessageProcessor embryxMessageProcessor, IEnumerable<IDomainEventSubscriber> domainEventMessageProcessors)
        {
            _embryxMessageProcessor = embryxMessageProcessor;
            // The subscribers are copied into a list once here, so the injected sequence is
            // enumerated a single time and ForEach can run over it for each message.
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
}
