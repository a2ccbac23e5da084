/*
 * Forwards every reading message unchanged to the injected reading message processor, which does
 * the parsing and accumulation. No filtering is added here.
 */
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.Interfaces.Processors;
using Galvinia.Util.Interfaces.Processors.Readings;

namespace Galvinia.TraceNetCloud.ReadingReceiver.Processors;

public class EmbryxMessageProcessor : IEmbryxMessageProcessor
{
    private readonly ILogHelper _logger;
    private readonly IReadingMessageProcessor _readingMessageProcessor;

    public EmbryxMessageProcessor(ILogHelper logger, IReadingMessageProcessor readingMessageProcessor)
    {
        _logger = logger;
        _readingMessageProcessor = readingMessageProcessor;
    }

    public void ProcessMessage(EmbryxMessage message) => _readingMessageProcessor.ProcessMessage(message);
}
