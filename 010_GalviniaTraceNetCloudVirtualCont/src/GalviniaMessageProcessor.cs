/*
 * Sends each incoming GalviniaMessage to every subscriber registered for its runtime type. The
 * constructor copies the two injected subscriber sequences into lists once, and every later call
 * reuses those lists. ProcessMessage sends a GenesisServerDomainEventMessageV1 to the domain event
 * subscribers and an EmbryxMessage to the Embryx subscribers. Any other message type is ignored.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Dalrevik.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.TraceNetCloud.VirtualControllerServer.Settings;
using Galvinia.Util.Interfaces;
using Galvinia.Util.Interfaces.Processors;
using Galvinia.Util.RabbitMQ;

namespace Galvinia.TraceNetCloud.VirtualControllerServer
{
    public class GalviniaMessageProcessor : IGalviniaMessageProcessor
    {
        private readonly List<IEmbryxMessageSubscriber> _embryxMessageSubscribers;
        private readonly List<IDomainEventSubscriber> _domainEventMessageSubscribers;


        public GalviniaMessageProcessor(
            IEnumerable<IDomainEventSubscriber> domainEventMessageProcessors,
            IEnumerable<IEmbryxMessageSubscriber> embryxMessageSubscribers)
        {
            // The sequences are enumerated only here, so subscribers are resolved once and shared
            // by all later ProcessMessage calls.
            _domainEventMessageSubscribers = domainEventMessageProcessors.ToList();
            _embryxMessageSubscribers = embryxMessageSubscribers.ToList();
        }

        public void ProcessMessage(GalviniaMessage message)
        {
            // The domain event check runs first, so a message that matches both types reaches only
            // the domain event subscribers.
            if (message is GenesisServerDomainEventMessageV1 domainEventMessage)
            {
                // Parallel.ForEach may run handlers concurrently on several threads in no fixed
                // order. It returns only after all of them finish, and any exceptions they throw
                // arrive together as an AggregateException.
                Parallel.ForEach(_domainEventMessageSubscribers, p => p.Handle(domainEventMessage));
            }
            else if (message is EmbryxMessage embryxMessage)
            {
                Parallel.ForEach(_embryxMessageSubscribers, s => s.Handle(embryxMessage));
            }
        }
    }
}
