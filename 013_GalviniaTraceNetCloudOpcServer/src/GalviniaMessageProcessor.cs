/*
 * Takes each received message and forwards only domain event messages to the dispatcher.
 */
using Microsoft.Extensions.DependencyInjection;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.Interfaces.Processors;
using Galvinia.TraceNetCloud.OpcServer.Definitions;

namespace Galvinia.TraceNetCloud.OpcServer;

public class GalviniaMessageProcessor : IGalviniaMessageProcessor
{
    private readonly IDomainEventMessageDispatcher _domainEventMessageDispatcher;
    
    public GalviniaMessageProcessor(IDomainEventMessageDispatcher domainEventMessageDispatcher)
    {
        _domainEventMessageDispatcher = domainEventMessageDispatcher;
    }

    public void ProcessMessage(GalviniaMessage message)
    {
        // Any other GalviniaMessage subtype is ignored without logging or error; a null message
        // also fails the pattern test and is dropped.
        if (message is GenesisServerDomainEventMessageV1 domainEventMessage)
        {
            _domainEventMessageDispatcher.DispatchMessage(domainEventMessage);
        }
    }
}
