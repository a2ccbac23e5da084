using Galvinia.Util.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.RabbitMQ;

namespace Galvinia.TraceNetCloud.MessageReceiver
{
    /// <summary>
    /// Maps a queue message to a domain message; all the conversion work is done by the
    /// ToGalviniaMessage extension.
    /// </summary>
    class MessageConverter : IMessageConverter
    {
        public GalviniaMessage FromRabbitMqMessage(RabbitMqMessage message)
        {
            return message.ToGalviniaMessage();
        }
    }
}
