using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.Interfaces;
using Galvinia.Util.RabbitMQ;

namespace Galvinia.TraceNetCloud.BlazorUI.Messaging;

/// <summary>
/// Turns a raw queue message into the shared message model.
/// </summary>
public class DomainEventMessageConverter : IMessageConverter
{
    public GalviniaMessage FromRabbitMqMessage(RabbitMqMessage message)
        => message.ToGalviniaMessage();
}
