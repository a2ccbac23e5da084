using Galvinia.TraceNetCloud.Dalrevik.Extensions;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.Interfaces;
using Galvinia.Util.RabbitMQ;

namespace Galvinia.TraceNetCloud.ReadingReceiver;

internal class MessageConverter : IMessageConverter
{
    /// <summary>
    /// Returns null when the queue message cannot be turned into a GalviniaMessage.
    /// </summary>
    public GalviniaMessage? FromRabbitMqMessage(RabbitMqMessage message) => message.ToGalviniaMessage();
}
