/*
 * Turns a raw RabbitMQ message into a GalviniaMessage by calling ToGalviniaMessage on it.
 */
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.Interfaces;
using Galvinia.Util.RabbitMQ;

namespace Galvinia.TraceNetCloud.OpcServer.Services;

internal class DomainEventMessageConverter : IMessageConverter
{
    public GalviniaMessage FromRabbitMqMessage(RabbitMqMessage message)
        => message.ToGalviniaMessage();
}
