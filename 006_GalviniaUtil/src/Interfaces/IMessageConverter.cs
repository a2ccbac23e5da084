/*
 * Converts a RabbitMqMessage into a GalviniaMessage, one message per call.
 */
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.RabbitMQ;

namespace Galvinia.Util.Interfaces;

public interface IMessageConverter
{
    GalviniaMessage FromRabbitMqMessage(RabbitMqMessage message);
}
