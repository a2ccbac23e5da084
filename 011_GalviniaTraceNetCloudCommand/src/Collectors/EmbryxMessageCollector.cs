/*
 * Buffers outgoing Embryx messages until PublishMessages drains them. Each message is offered to
 * every registered handler and published directly only if no handler claims it.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Galvinia.TraceNetCloud.Command.Interfaces;
using Galvinia.TraceNetCloud.Command.Productions;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.Interfaces;

namespace Galvinia.TraceNetCloud.Command.Collectors
{
    public class EmbryxMessageCollector : IEmbryxMessageCollector, IEmbryxMessagePublisher
    {
        private IEmbryxMessageSubmitter _embryxMessageSubmitter;
        private readonly IEnumerable<IEmbryxMessageHandler> _messageHandlers;
        private readonly ObservableConcurrentQueue<EmbryxMessage> _messageQueue;

        public EmbryxMessageCollector(IEmbryxMessageSubmitter embryxMessageSubmitter, IEnumerable<IEmbryxMessageHandler> messageHandlers)
        {
            _embryxMessageSubmitter = embryxMessageSubmitter;
            _messageHandlers = messageHandlers;
            _messageQueue = new ObservableConcurrentQueue<EmbryxMessage>();
        }

        public void EnqueueMessage(EmbryxMessage message)
        {
            _messageQueue.Enqueue(message);
        }

        public void EnqueueMessages(IEnumerable<EmbryxMessage> messages)
        {
            // A null sequence is ignored.
            messages?.ToList().ForEach(EnqueueMessage);
        }

        public void PublishMessages()
        {
            while (_messageQueue.TryDequeue(out var message))
            {
                // The non-short-circuit | makes every handler see every message, even after one
                // has claimed it. A true result from any handler means the message is not
                // published here.
                if (_messageHandlers.Aggregate(false, (current, messageCollectionHandler) => current | messageCollectionHandler.Handle(message))) continue;
                _embryxMessageSubmitter.TryPublishTransientMessage(message, out _);
            }
        }
    }
}
