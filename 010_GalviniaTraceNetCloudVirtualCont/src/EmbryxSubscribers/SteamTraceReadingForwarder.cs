/*
 * Forwards every 'reading' message, whatever its routing token, to each steam trace that uses the
 * reporting RTD. Each matching trace gets two 'temperature' readings under its own device address.
 * The first is the raw value at the RTD's index. The second, at index 0, is a control value that
 * averages this reading with the trace's other stored RTD readings. Readings are never stored
 * here, so the average depends on RtdReadings filled elsewhere, such as by SteamTraceAlarmManager.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Galvinia.TraceNetCloud.VirtualControllerServer.Definitions;
using Galvinia.TraceNetCloud.Core.UtilityTypes.String.Hexadecimal;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.TraceNetCloud.VirtualControllerServer.Models;
using Galvinia.Util.Interfaces;
using Galvinia.Util.Interfaces.Processors;

namespace Galvinia.TraceNetCloud.VirtualControllerServer.EmbryxSubscribers;

public class SteamTraceReadingForwarder : IEmbryxMessageSubscriber
{
    private readonly ISteamTraceCache _steamTraceCache;
    private readonly IEmbryxMessageSubmitter _messageSubmitter;
    
    public SteamTraceReadingForwarder(ISteamTraceCache steamTraceCache, IEmbryxMessageSubmitter messageSubmitter)
    {
        _steamTraceCache = steamTraceCache;
        _messageSubmitter = messageSubmitter;
    }

    public void Handle(EmbryxMessage message)
    {
        // Unlike the other subscribers, no site or gateway check is made, so readings from any
        // routing token are forwarded.
        if ("reading".Equals(message.Subject))
        {
            HandleReadingInternal(message);
        }
    }
    
    private void HandleReadingInternal(EmbryxMessage message)
    {
        _steamTraceCache.GetSteamTracesByRtdAddress((RtdAddress)message.ExternalId)
            .ForEach(steamTraceDeviceAddress =>
            {
                BroadcastReading(message, steamTraceDeviceAddress);
            });
    }
    
    private void BroadcastReading(EmbryxMessage message, SteamTrace steamTraceDeviceAddress)
    {
        // The trace's RTD entry whose Value equals the message's ExternalId as a
        // StringHexadecimal16 supplies the index. First throws if no entry matches.
        RtdAddress rtdAddress = steamTraceDeviceAddress.RtdAddresses
            .First(r => (StringHexadecimal16)message.ExternalId == r.Value);

        // A non-numeric value publishes nothing for this trace, neither the raw reading nor the
        // control reading.
        if (!double.TryParse(Convert.ToString(message.Value), out double readingValue))
        {
            return;
        }

        PublishMessage(message, steamTraceDeviceAddress.DeviceAddress, rtdAddress.Index, CreatePayload(readingValue, message.Unit));

        // The stored readings may not yet hold this message's value, so it is substituted for its
        // RTD, or added to the average if that RTD is not yet stored. Example: stored 100 and 120, with a new 110 for the
        // second RTD, gives 105.
        double controlReading = CalculateControlReading(steamTraceDeviceAddress, message);

        // The control reading is always published at index 0, separate from the RTD's own index.
        PublishMessage(message, steamTraceDeviceAddress.DeviceAddress, 0, CreatePayload(controlReading, message.Unit));
    }

    private EmbryxPayload CreatePayload(double value, string unit)
    {
        return new EmbryxPayload(new EmbryxTimestampedUnitValue(value, unit));
    }

    private double CalculateControlReading(SteamTrace steamTraceDeviceAddress, EmbryxMessage message)
    {
        RtdAddress address = (RtdAddress)message.ExternalId;
        // The appended message value means the sequence is never empty, so Average always has at
        // least one element. With no stored readings, the control value equals the new reading.
        return steamTraceDeviceAddress.RtdReadings.Where(r => !(r.Key == address)).Select(r => r.Value.UnitValue.Value).Append(Convert.ToDouble(message.Value)).Average();
    }

    private void PublishMessage(EmbryxMessage originalMessage, DeviceAddress deviceAddress, int index, EmbryxPayload payload)
    {
        // Math.Max clamps a negative RTD index to 0.
        EmbryxMessage publishMessage = new
        (
            System: originalMessage.RoutingToken,
            ObjectGroup: "circuits",
            ExternalId: deviceAddress,
            Subject: "readings",
            Properties: "temperature",
            Value: JsonConvert.SerializeObject(payload),
            Index: Math.Max(0, index)
        );

        _messageSubmitter.TryPublishTransientMessage(publishMessage, out _);
    }
}
