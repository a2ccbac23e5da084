/*
 * Immutable domain entity for one received message, storing who received it and when, the sender,
 * recipient and subject, and an untyped payload.
 */
using System;
using Galvinia.TraceNetCloud.Core.Domain;

namespace Galvinia.TraceNetCloud.Domain.Entities.Messages;

public class Message : DomainEntityBase
{
    public Message(
        string receivedBy, 
        DateTimeOffset receivedAt, 
        string externalId, 
        string sentBy,
        DateTimeOffset sentAt, 
        string sentTo,
        string subject,
        object data)
    {

        ReceivedBy = receivedBy;
        ReceivedAt = receivedAt;
        ExternalId = externalId;
        // BonefishSerialNumber is the first eight characters of externalId, or null when
        // externalId is null. An id shorter than eight characters makes the range throw
        // ArgumentOutOfRangeException.
        BonefishSerialNumber = externalId?[..8];
        SentBy = sentBy;
        SentAt = sentAt;
        SentTo = sentTo;
        Subject = subject;
        Data = data;
    }

    public string ReceivedBy { get; }
    public DateTimeOffset ReceivedAt { get; }

    public string ExternalId { get; }

    public string BonefishSerialNumber { get; }

    public string SentBy { get;}

    public DateTimeOffset SentAt { get;}
    
    public string SentTo { get; }
    
    public string Subject { get; }

    public object Data { get; }
}
