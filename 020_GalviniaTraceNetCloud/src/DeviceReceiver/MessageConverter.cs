using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.Interfaces;
using Galvinia.Util.RabbitMQ;

namespace Galvinia.TraceNetCloud.DeviceReceiver;

/// <summary>
/// Passes RabbitMQ messages through ToGalviniaMessage, which may return null.
/// </summary>
internal class MessageConverter : IMessageConverter
{
    public GalviniaMessage? FromRabbitMqMessage(RabbitMqMessage message)
    {
        return message.ToGalviniaMessage();
    }
}
