/*
 * Filters embryx messages by site and fans them out to sub-processors. A message whose routing
 * token is not among the provider's site ids is dropped. Every accepted message goes to the
 * heartbeat processor first. The subject then selects at most one of the config or info
 * processors.
 */
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.DeviceReceiver.Definitions;
using Galvinia.TraceNetCloud.Dalrevik.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.Interfaces.Processors;

namespace Galvinia.TraceNetCloud.DeviceReceiver.Processors;

public class EmbryxMessageProcessor : IEmbryxMessageProcessor
{
    private readonly ILogHelper _logHelper;
    private readonly IConfigMessageProcessor _configMessageProcessor;
    private readonly IInfoMessageProcessor _infoMessageProcessor;
    private readonly IHeartbeatMessageProcessor _heartbeatMessageProcessor;
    private readonly ISiteIdProvider _siteIdProvider;

    public EmbryxMessageProcessor(
        ILogHelper logHelper,
        IConfigMessageProcessor configMessageProcessor,
        IInfoMessageProcessor infoMessageProcessor,
        IHeartbeatMessageProcessor heartbeatMessageProcessor,
        ISiteIdProvider siteIdProvider)
    {
        _logHelper = logHelper;
        _configMessageProcessor = configMessageProcessor;
        _infoMessageProcessor = infoMessageProcessor;
        _heartbeatMessageProcessor = heartbeatMessageProcessor;
        _siteIdProvider = siteIdProvider;
    }

    public void ProcessMessage(EmbryxMessage message)
    {
        // GetSiteIds is called on every message rather than cached here.
        if (!_siteIdProvider.GetSiteIds().Contains(message.RoutingToken)) return;
        
        _heartbeatMessageProcessor.ProcessMessage(message);

        // Subject matching is exact and case-sensitive. Other subjects get only the heartbeat
        // handling.
        switch (message.Subject)
        {
            case "config":
                _configMessageProcessor.ProcessMessage(message);
                break;
            case "info":
                _infoMessageProcessor.ProcessMessage(message);
                break;
        }
    }
}
