/*
 * Converts a RabbitMQ message into a Galvinia message through the ToGalviniaMessage extension.
 */
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.Interfaces;
using Galvinia.Util.RabbitMQ;

namespace Galvinia.TraceNetCloud.SettingReceiver
{
    internal class MessageConverter : IMessageConverter
    {
        public GalviniaMessage FromRabbitMqMessage(RabbitMqMessage message)
        {
            return message.ToGalviniaMessage();
        }
    }
}
