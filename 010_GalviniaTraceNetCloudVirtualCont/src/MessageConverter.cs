/*
 * Converts a RabbitMqMessage into a GalviniaMessage by calling its ToGalviniaMessage method and
 * adds no logic of its own.
 */
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.Interfaces;
using Galvinia.Util.RabbitMQ;

namespace Galvinia.TraceNetCloud.VirtualControllerServer
{ 
	internal class MessageConverter : IMessageConverter
    {
        public GalviniaMessage FromRabbitMqMessage(RabbitMqMessage message)
        {
            return message.ToGalviniaMessage();
        }
    }
}
