/*
 * Records a received message by building a Message entity from the header fields and payload,
 * inserting it, and then collecting two sets of events.
 */
using System;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Services.Messages.Definitions;
using Galvinia.TraceNetCloud.Domain.Entities.Messages;
using Galvinia.TraceNetCloud.Domain.Events.Messages;
using Galvinia.TraceNetCloud.Domain.Repositories;
namespace Galvinia.TraceNetCloud.Domain.Services.Messages;

public class AddMessageService : IAddMessageService
{
    private readonly IMessageRepository _messageRepository;
    private readonly IDomainEventCollector _domainEventCollector;
    
    public AddMessageService(
        IMessageRepository messageRepository, 
        IDomainEventCollector domainEventCollector)
    {
        _messageRepository = messageRepository;
        _domainEventCollector = domainEventCollector;
    }
    
    public void AddMessage(Guid messageId, string receivedBy, in DateTimeOffset receivedAt, 
        string externalId, string sentBy, in DateTimeOffset sentAt, string sentTo, 
        string subject, object data)
    {
        var message = new Message(receivedBy, receivedAt, externalId, sentBy, sentAt,
            sentTo, subject, data);
        
        _messageRepository.Insert(message);

        // A MessageRecordedEvent carrying the message is collected first, then whatever events the
        // entity itself has pending, so the collector receives them in that order. Both happen
        // after Insert, so a failed insert collects no events.
        _domainEventCollector.Collect(new MessageRecordedEvent(message));
        _domainEventCollector.Collect(message.GetPendingEvents());
    }
}
