/*
 * Routes each message by its runtime type. Domain event messages go to every registered domain
 * event subscriber and then return, so they never reach the Embryx processor. Embryx messages go
 * to the single Embryx processor, and any other type is dropped silently.
 */
using System.Collections.Generic;
using System.Linq;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.Interfaces.Processors;

namespace Galvinia.TraceNetCloud.AlarmReceiver
{
    public class GalviniaMessageProcessor : IGalviniaMessageProcessor
    {
        private readonly IEmbryxMessageProcessor _embryxMessageProcessor;
        private readonly List<IDomainEventSubscriber> _domainEventMessageSubscribers;

        public GalviniaMessageProcessor(IEmbryxMessageProcessor embryxMessageProcessor, IEnumerable<IDomainEventSubscriber> domainEventMessageProcessors)
        {
            _embryxMessageProcessor = embryxMessageProcessor;
            _domainEventMessageSubscribers = domainEventMessageProcessors.ToList();
        }

        public void ProcessMessage(GalviniaMessage message)
        {

            if (message is GenesisServerDomainEventMessageV1 domainEventMessage)
            {
                // Subscribers run in registration order on the calling thread, and an exception
                // from one stops the ones after it.
                _domainEventMessageSubscribers.ForEach(p => p.Handle(domainEventMessage));
                return;
            }

            if (message is EmbryxMessage embryxMessage)
            {
                _embryxMessageProcessor.ProcessMessage(embryxMessage);
            }
        }
    }
}
