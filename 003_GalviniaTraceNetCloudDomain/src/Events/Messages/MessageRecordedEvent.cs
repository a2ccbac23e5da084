/*
 * Event that wraps a recorded Message entity, which both serializers ignore. Its receipt, sender,
 * recipient, subject, external id and BonefishSerialNumber fields are republished as flat
 * read-through properties.
 */
using System.Text.Json.Serialization;
using Galvinia.TraceNetCloud.Domain.Entities.Messages;

namespace Galvinia.TraceNetCloud.Domain.Events.Messages
{
    public class MessageRecordedEvent : DomainEventBase<MessageRecordedEvent>
    {
        public MessageRecordedEvent(Message message)
        {
            Message = message;
        }

        [Newtonsoft.Json.JsonIgnore]
        [JsonIgnore]
        public Message Message { get; }
        public string ReceivedBy => Message.ReceivedBy;
        public DateTimeOffset ReceivedAt => Message.ReceivedAt;
        public string ExternalId => Message.ExternalId;
        public string BonefishSerialNumber => Message.BonefishSerialNumber;
        public string SentBy => Message.SentBy;
        public DateTimeOffset SentAt => Message.SentAt;
        public string SentTo => Message.SentTo;
        public string Subject => Message.Subject;
        /// <summary>
        /// Typed as object, so the serializer picks the payload's shape from its runtime type when
        /// the event is written.
        /// </summary>
        public object Data => Message.Data;
    }
}
