/*
 * Forwards gateway system status messages to the injected status processor under an instance lock,
 * so one instance passes them on one at a time. All other messages are dropped.
 */
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.Interfaces.Processors;
using Galvinia.Util.Interfaces.Processors.Settings;

namespace Galvinia.TraceNetCloud.MessageReceiver.Processors
{
    public class GatewaySystemMessageProcessor : IGatewaySystemMessageProcessor
    {
        private readonly IGatewayStatusMessageProcessor _gatewayStatusMessageProcessor;

        private readonly object _lock = new();

        public GatewaySystemMessageProcessor(IGatewayStatusMessageProcessor gatewayStatusMessageProcessor)
        {
            _gatewayStatusMessageProcessor = gatewayStatusMessageProcessor;
        }

        public void ProcessMessage(EmbryxMessage message)
        {
            lock (_lock)
            {
                if (message.ObjectGroup.Equals("system") && message.Subject.Equals("status"))
                {
                    // The status processor repeats the same system/status check, so changing this
                    // filter alone does not widen what gets logged.
                    _gatewayStatusMessageProcessor.ProcessMessage(message);
                }
            }
        }
    }
}
