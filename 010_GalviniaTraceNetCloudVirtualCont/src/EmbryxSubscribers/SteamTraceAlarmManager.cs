/*
 * Keeps steam trace alarm state current from incoming messages and publishes the result.
 * Site-routed 'reading' messages store the new RTD reading on every trace that uses that RTD.
 * Gateway-routed acks pass their Properties to each set point, and gateway 'settings' messages
 * update existing set points of the resolved setting type. Each path that changes a trace ends in
 * the same evaluation: the trace's temperature strategy turns all stored RTD readings into a
 * surface and ambient pair, every set point is evaluated against it, and one alarm event per set
 * point is published under the first site id.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Newtonsoft.Json;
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

public class SteamTraceAlarmManager : IEmbryxMessageSubscriber
{
    private readonly ISteamTraceCache _steamTraceCache;
    private readonly IEmbryxMessageSubmitter _messageSubmitter;
    /// <summary>
    /// Site ids both select which messages count as readings and supply the System of every
    /// published alarm event.
    /// </summary>
    private readonly ISiteIdProvider _siteIdProvider;
    private readonly IGatewayIdProvider _gatewayIdProvider;

    public SteamTraceAlarmManager(ISteamTraceCache steamTraceCache, IEmbryxMessageSubmitter messageSubmitter, ISiteIdProvider siteIdProvider, IGatewayIdProvider gatewayIdProvider)
    {
        _steamTraceCache = steamTraceCache;
        _messageSubmitter = messageSubmitter;
        _siteIdProvider = siteIdProvider;
        _gatewayIdProvider = gatewayIdProvider;
    }

    /// <summary>
    /// The routing token chooses the path, and site ids are checked first. A site id accepts only
    /// the exact subject 'reading'. Otherwise, a gateway id accepts an 'ack' suffix before it tests
    /// for a 'settings' subject, so a settings message with that suffix is handled as an ack. Every
    /// other message is ignored.
    /// </summary>
    public void Handle(EmbryxMessage message)
    {
        if (_siteIdProvider.GetSiteIds().Contains(message.RoutingToken))
        {
            if ("reading".Equals(message.Subject))
            {
                HandleReadingInternal(message);
            }
        }
        else if (_gatewayIdProvider.GetGatewayIds().Contains(message.RoutingToken))
        {
            if ("ack".Equals(message.Suffix))
            {
                HandleAckInternal(message);
            }
            else if ("settings".Equals(message.Subject))
            {
                HandleSettingInternal(message);
            }
        }
    }
    
    private void HandleReadingInternal(EmbryxMessage message)
    {
        // A value that does not parse as a number drops the message before any trace is touched.
        if (!TryGetReading(message, out Reading? newReading))
        {
            return;
        }
        
        ((RtdAddress)message.ExternalId).Let(rtdAddress => _steamTraceCache.GetSteamTracesByRtdAddress(rtdAddress))
            .ForEach(steamTrace =>
            {
                // The same Reading is stored whether the RTD is new or already known, so each
                // trace keeps only the latest reading per RTD for the evaluation that follows.
                steamTrace.RtdReadings.AddOrUpdate((RtdAddress)message.ExternalId, _ => newReading!, (_, _) => newReading!);

                EvaluateAlarmCondition(steamTrace);
            });
    }

    private void HandleAckInternal(EmbryxMessage message)
    {
        if (!_steamTraceCache.TryGetSteamTraceByAddress(message.ExternalId, out var trace))
        {
            return;
        }
        
        // ToList copies the set points, so TryAckAlarm receives the ack's Properties while the
        // loop runs over the copy rather than the live collection.
        trace?.SetPoints.ToList().ForEach(x => x.TryAckAlarm(message.Properties));
        
        EvaluateAlarmCondition(trace!);
    }

    private void HandleSettingInternal(EmbryxMessage message)
    {
        if (!_steamTraceCache.TryGetSteamTraceByAddress(message.ExternalId, out var trace))
        {
            return;
        }
        
        // The setting name is looked up through the normalized map in SettingCache, and an unknown
        // name ends handling with no evaluation.
        if(!SettingCache.Settings.TryGetValue(message.Properties, out var setting))
        {
            return;
        }
        
        // Only set points that already exist for this setting type are updated. If the trace has
        // none, nothing changes, but alarms are still evaluated and published.
        foreach (SetPoint setpoint in trace.SetPoints.Where(sp => sp.Setting.SettingType == setting))
        {
            UnitValue changedSetting = new(double.Parse(message.Value.ToString()), message.Unit);
            setpoint.Setting.UpdateUnitValue(changedSetting);
        }

        EvaluateAlarmCondition(trace);
    }
    
    private void EvaluateAlarmCondition(SteamTrace trace)
    {
        // A trace without a strategy produces no evaluation and publishes no alarm event.
        if (trace.TemperatureCalculationStrategy == null)
        {
            return;
        }

        var (surface, ambient) = trace.TemperatureCalculationStrategy.CalculateTemperature(trace.RtdReadings.Values.ToList());

        // ToArray iterates over a copy of the set points. An event is dispatched for every set
        // point on each evaluation, whether or not its state changed.
        foreach(SetPoint setPoint in trace.SetPoints.ToArray())
        {
            setPoint.EvaluationOfReadingChangesAlarm((surface, ambient));

            GenerateAndDispatchAlarmEvent(trace, setPoint);
        }
    }
    
    private void GenerateAndDispatchAlarmEvent(SteamTrace trace, SetPoint setPoint)
    {
        var payload = new EmbryxPayload(new EmbryxTimestampedValue(setPoint.AlarmState.ToEmbryxString()));

        // Properties is the setting type's Embryx string with the length of 'Alarm' cut from its
        // end, so a name like 'XAlarm' becomes 'X'.
        var body = new EmbryxMessage
        (
            System: _siteIdProvider.GetSiteIds().First(),
            ObjectGroup:"circuits",
            ExternalId:trace.DeviceAddress,
            Subject:"alarms",
            Properties:setPoint.Setting.SettingType.ToEmbryxString()[..^"Alarm".Length],
            Value: JsonConvert.SerializeObject(payload), 
            Index:0
        );

        // The publish result is discarded, so a failed send is neither retried nor reported here.
        _messageSubmitter.TryPublishTransientMessage(body, out _);
    }
    
    [SuppressMessage("Major Code Smell", "S2583:Conditionally executed code should be reachable", Justification = "Reviewed. Suppression is OK here.")]
    private bool TryGetReading(EmbryxMessage message, out Reading? reading)
    {
        reading = null;
        if (double.TryParse(message.Value.ToString(), out double doubledValue))
        {
            UnitValue networkReadingValue = new(doubledValue, message.Unit);
            reading = new Reading(networkReadingValue, message.MessageTimeStamp);
        }
        return null != reading;
    }
}
