/*
 * Adapts a RabbitMQ message to a GalviniaMessage by delegating to its ToGalviniaMessage method,
 * with no logic of its own.
 */
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.Interfaces;
using Galvinia.Util.RabbitMQ;

namespace Galvinia.TraceNetCloud.AlarmReceiver
{
    internal class MessageConverter : IMessageConverter
    {
        public GalviniaMessage FromRabbitMqMessage(RabbitMqMessage message)
        {
            return message.ToGalviniaMessage();
        }
    }
}
