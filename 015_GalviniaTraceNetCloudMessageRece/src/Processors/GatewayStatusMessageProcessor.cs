/*
 * Writes gateway system status payloads to the gateway status log, prefixed with the current UTC
 * time. Messages with any other object group or subject are ignored.
 */
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Logging.Interface;
using Galvinia.Util.Interfaces.Processors.Settings;

namespace Galvinia.TraceNetCloud.MessageReceiver.Processors
{
    public class GatewayStatusMessageProcessor : IGatewayStatusMessageProcessor
    {
        private readonly ILogHelper _logHelper;

        public GatewayStatusMessageProcessor(ILogHelper logHelper)
        {
            _logHelper = logHelper;
        }

        public void ProcessMessage(EmbryxMessage message)
        {
            if (message.ObjectGroup.Equals("system") && message.Subject.Equals("status"))
            {
                // Each entry has this layout: timestamp, newline, tab, payload, space, newline,
                // tab.
                _logHelper.LogGatewayStatus($"{DateTimeOffset.UtcNow}{Environment.NewLine}\t{message.Payload} {Environment.NewLine}\t");
            }
        }
    }
}
