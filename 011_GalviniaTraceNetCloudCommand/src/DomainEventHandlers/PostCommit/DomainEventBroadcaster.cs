/*
 * Wraps each domain event passed to Handle as a JSON message and hands it to the injected message
 * collector. Handle serializes the event with ToJson. It then enqueues an EmbryxMessage built from
 * fixed header strings, the event's short type name and that JSON body.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.Interfaces;

namespace Galvinia.TraceNetCloud.Command.DomainEventHandlers.PostCommit;

public class DomainEventBroadcaster(IEmbryxMessageCollector messageCollector) : IPostCommitDomainEventSubscriber
{
    private readonly IEmbryxMessageCollector _messageCollector = messageCollector;

    /// <summary>
    /// Lists the IDomainEvent interface rather than concrete events, and Handle does no type check
    /// of its own.
    /// </summary>
    private static readonly IEnumerable<Type> _supportedEventTypes = new List<Type>
    {
        typeof(IDomainEvent)
    };
    
    public void Handle(IDomainEvent domainEvent)
    {
        var messageBody = domainEvent.ToJson();
        _messageCollector.EnqueueMessage(new EmbryxMessage("GenesisServer", "v1", null, "DomainEvent", domainEvent.GetType().Name, messageBody));
    }

    public IEnumerable<Type> SupportedEventTypes => _supportedEventTypes.ToList();
}
