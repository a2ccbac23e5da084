/*
 * Applies gateway 'settings' messages to a steam trace and republishes them under the first site
 * id. The trace comes from the message's ExternalId, and the setting type comes from Properties
 * through SettingCache. When that type has a set point evaluation strategy, the matching set point
 * is updated, or a new one is added if the trace has none. An unknown trace or setting stops
 * handling with nothing republished. A type without a strategy is republished without changing the
 * trace.
 */
using System.Linq;
using Newtonsoft.Json;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;
using Galvinia.TraceNetCloud.Dalrevik.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.TraceNetCloud.VirtualControllerServer.Caches;
using Galvinia.TraceNetCloud.VirtualControllerServer.Definitions;
using Galvinia.TraceNetCloud.VirtualControllerServer.Models;
using UnitValue = Galvinia.TraceNetCloud.VirtualControllerServer.Models.UnitValue;
using Galvinia.Util.Interfaces;
using Galvinia.Util.Interfaces.Processors;

namespace Galvinia.TraceNetCloud.VirtualControllerServer.EmbryxSubscribers;

public class SteamTraceSettingReflector : IEmbryxMessageSubscriber
{
    private readonly ISteamTraceCache _steamTraceCache;
    private readonly IEmbryxMessageSubmitter _messageSubmitter;
    private readonly ISiteIdProvider _siteIdProvider;
    private readonly IGatewayIdProvider _gatewayIdProvider;

    public SteamTraceSettingReflector(ISteamTraceCache steamTraceCache, IEmbryxMessageSubmitter messageSubmitter, ISiteIdProvider siteIdProvider, IGatewayIdProvider gatewayIdProvider)
    {
        _steamTraceCache = steamTraceCache;
        _messageSubmitter = messageSubmitter;
        _siteIdProvider = siteIdProvider;
        _gatewayIdProvider = gatewayIdProvider;
    }

    public void Handle(EmbryxMessage message)
    {
        // Both conditions must hold: the routing token is a gateway id, and the subject is exactly
        // 'settings'.
        if (_gatewayIdProvider.GetGatewayIds().Contains(message.RoutingToken) && "settings".Equals(message.Subject))
        {
            HandleSettingInternal(message);
        }
    }

    private void HandleSettingInternal(EmbryxMessage message)
    {
        if (!_steamTraceCache.TryGetSteamTraceByAddress(message.ExternalId, out var trace))
        {
            return;
        }
        
        if(!SettingCache.Settings.TryGetValue(message.Properties, out var settingType))
        {
            return;
        }

        // A null strategy means this setting is not kept on the trace, but the message still
        // reaches RebroadcastSetting.
        var settingStrategy = SteamTraceCache.GetSetPointEvaluationStrategy(settingType);
        if (settingStrategy != null)
        {
            UnitValue changedSetting = new(double.Parse(message.Value.ToString()), message.Unit);

            // An existing set point of this type gets the new value. Otherwise a new SetPoint is
            // added, built from the message's ExternalId, the setting type, the value and the
            // strategy.
            if (trace.SetPoints.TryGetSingle(sp => sp.Setting.SettingType == settingType, out SetPoint? setpoint))
            {
                setpoint.Setting.UpdateUnitValue(changedSetting);
            } 
            else
            {
                trace.SetPoints.Add(new SetPoint(new Setting(message.ExternalId, settingType, changedSetting), settingStrategy));
            }
        }

        RebroadcastSetting(message);
    }

    private void RebroadcastSetting(EmbryxMessage message)
    {
        // The payload carries the message's original value and unit, not the parsed UnitValue.
        EmbryxPayload payload = new(new EmbryxTimestampedUnitValue(message.Value, message.Unit));

        // Object group, external id, subject and properties are kept, but System switches from the
        // gateway routing token to the first site id.
        EmbryxMessage rebroadcastMessage = new
        (
            System: _siteIdProvider.GetSiteIds().First(),
            ObjectGroup: message.ObjectGroup,
            ExternalId: message.ExternalId,
            Subject:message.Subject,
            Properties:message.Properties,
            Value: JsonConvert.SerializeObject(payload),
            Index:0
        );

        _messageSubmitter.TryPublishTransientMessage(rebroadcastMessage, out _);
    }
}
