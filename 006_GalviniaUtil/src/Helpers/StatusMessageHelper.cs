/*
 * Publishes service status messages through the injected submitter: an "online" message with an
 * empty JSON body, and a "heartbeat" whose body is the JSON-serialized stats for this service.
 * Both take the service name from the process name and send a transient message. The submit result
 * and exception are discarded, so publish failures are not reported to the caller.
 */
using Newtonsoft.Json;
using System;
using Galvinia.TraceNetCloud.Core.Utilities;
using Galvinia.TraceNetCloud.Dalrevik;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.Interfaces;
using System.Linq;
using System.Diagnostics;

namespace Galvinia.Util.Helpers
{
    public class StatusMessageHelper : IStatusMessageHelper
    {
        IEmbryxMessageSubmitter _messageSubmitter;

        public StatusMessageHelper(IEmbryxMessageSubmitter messageSubmitter)
        {
            _messageSubmitter = messageSubmitter;
        }

        public void SendServiceOnlineMessage()
        {
            // The service name is the last dot-separated part of the process name, e.g.
            // "Galvinia.Receiver" gives "Receiver".
            string serviceName = Process.GetCurrentProcess().ProcessName.Split(".").Last();
            var message = new EmbryxMessage("GenesisServer.v1", "services", null, "online", serviceName, "{}", 0);
            _ = _messageSubmitter.TryPublishTransientMessage(message, out Exception ex);
        }

        public void SendServiceHeartbeatMessage()
        {
            string serviceName = Process.GetCurrentProcess().ProcessName.Split(".").Last();
            // Blocks until the async stats lookup completes; an exception from that lookup
            // propagates to the caller, unlike a publish failure.
            string stats = JsonConvert.SerializeObject(WindowsServiceUtilities.GetServiceStats(serviceName).Result);
            var message = new EmbryxMessage("GenesisServer.v1", "services", null, "heartbeat", serviceName, stats, 0);
            _ = _messageSubmitter.TryPublishTransientMessage(message, out Exception ex);
        }
    }
}
