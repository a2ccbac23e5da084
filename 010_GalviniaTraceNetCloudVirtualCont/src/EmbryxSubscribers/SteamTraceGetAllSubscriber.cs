/*
 * Answers 'getAll' requests that arrive from a gateway. It finds the steam trace named by the
 * message's ExternalId and publishes one message for each RTD address of that trace. Each message
 * goes to the incoming routing token and is keyed by the circuit id derived from that RTD address.
 * It echoes the request's subject, properties, value and unit.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;
using Galvinia.TraceNetCloud.Dalrevik.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.TraceNetCloud.VirtualControllerServer.Definitions;
using Galvinia.TraceNetCloud.VirtualControllerServer.Models;
using Galvinia.Util.Interfaces;
using Galvinia.Util.Interfaces.Processors;

namespace Galvinia.TraceNetCloud.VirtualControllerServer.EmbryxSubscribers;

public class SteamTraceGetAllSubscriber : IEmbryxMessageSubscriber
{
    private readonly ISteamTraceCache _steamTraceCache;
    private readonly IEmbryxMessageSubmitter _messageSubmitter;
    private readonly ISiteIdProvider _siteIdProvider;
    private readonly IGatewayIdProvider _gatewayIdProvider;

    public SteamTraceGetAllSubscriber(ISteamTraceCache steamTraceCache, IEmbryxMessageSubmitter messageSubmitter, ISiteIdProvider siteIdProvider, IGatewayIdProvider gatewayIdProvider)
    {
        _steamTraceCache = steamTraceCache;
        _messageSubmitter = messageSubmitter;
        _siteIdProvider = siteIdProvider;
        _gatewayIdProvider = gatewayIdProvider;
    }

    public void Handle(EmbryxMessage message)
    {
        // The routing token must be a gateway id, and Properties must equal 'getAll' ignoring
        // case. Site-routed messages are always ignored.
        if (!_gatewayIdProvider.GetGatewayIds().Contains(message.RoutingToken) || !"getAll".Equals(message.Properties, StringComparison.InvariantCultureIgnoreCase))
        {
            return;
        }

        HandleGetAllInternal(message);
    }
    
    private void HandleGetAllInternal(EmbryxMessage message)
    {
        if(!_steamTraceCache.TryGetSteamTraceByAddress(message.ExternalId, out var steamTrace))
        {
            return;
        }

        // A trace with no RTD addresses publishes nothing.
        foreach (var rtdAddress in steamTrace.RtdAddresses)
        {
            BroadcastGetAll(message, rtdAddress);
        }
    }
    
    /// <summary>
    /// Despite the parameter name, each call receives one RTD address from the trace, and that
    /// address is converted into the circuit id used as ExternalId.
    /// </summary>
    private void BroadcastGetAll(EmbryxMessage message, DeviceAddress steamTraceDeviceAddress)
    {
        string externalId = new EmbryxId(steamTraceDeviceAddress).ToCircuitId().ToString();
        EmbryxPayload payload = new(new EmbryxTimestampedUnitValue(message.Value, message.Unit));
        
        // System reuses the incoming gateway routing token rather than a site id.
        EmbryxMessage publishMessage = new
        (
            System: message.RoutingToken,
            ObjectGroup: "circuits",
            ExternalId: externalId,
            Subject: message.Subject,
            Properties: message.Properties,
            Value: JsonConvert.SerializeObject(payload),
            Index: 0
        );

        _messageSubmitter.TryPublishTransientMessage(publishMessage, out _);
    }
}
