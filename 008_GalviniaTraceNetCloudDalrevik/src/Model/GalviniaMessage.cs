/*
 * Abstract base for a message with a topic, a payload, a Unix timestamp and optional ack and nack
 * tasks, all set once through the constructor.
 */
namespace Galvinia.TraceNetCloud.Dalrevik.Model
{
    public abstract class GalviniaMessage
    {
        protected GalviniaMessage(string topic, string payload, long unixTimestamp = 0, Task? ack = null, Task? nack = null)
        {
            Topic = topic;
            Payload = payload;

            UnixTimestamp = unixTimestamp;

            Ack = ack;
            Nack = nack;
        }

        public virtual string Topic { get; }
        public virtual string Payload { get; }
        public virtual long UnixTimestamp { get; }
        public virtual Task? Ack { get; }
        public virtual Task? Nack { get; }
    }
}
