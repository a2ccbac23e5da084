/*
 * Drives device messages through the program's own converter, processor and subscribers against
 * one steam trace, and reads back what they publish. The constructor builds a trace with a 100
 * degC high-alarm set point and two RTD readings, 80 and 70. Receive wraps a value in the sensor
 * JSON, converts it in a fresh scope and hands it to the processor. xUnit builds a new instance
 * for each test, so every test starts from that trace and an empty recorder.
 */
using System.Collections.Concurrent;
using Galvinia.Logging.IoC;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.TraceNetCloud.Tests.Shared;
using Galvinia.TraceNetCloud.VirtualControllerServer.Definitions;
using Galvinia.TraceNetCloud.VirtualControllerServer.IoC;
using Galvinia.TraceNetCloud.VirtualControllerServer.Models;
using Galvinia.TraceNetCloud.VirtualControllerServer.Models.SetPointStrategies;
using Galvinia.TraceNetCloud.VirtualControllerServer.Models.TemperatureStrategies;
using Galvinia.Util.Interfaces;
using Galvinia.Util.Interfaces.Processors;
using Galvinia.Util.RabbitMQ;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using UnitValue = Galvinia.TraceNetCloud.VirtualControllerServer.Models.UnitValue;

namespace Galvinia.TraceNetCloud.Tests.VirtualControllerServer;

/// <summary>
/// Device messages through the program's converter, GalviniaMessageProcessor and subscribers as its
/// initializer wires them. The steam trace that SteamTraceCache would load from SQL Server is given
/// directly; the site and gateway ids that come from SQL are fixed; published messages are recorded.
/// </summary>
public sealed class SteamTraceTests : IDisposable
{
    private const string Site = "testsite";
    private const string Gateway = "testgateway";
    /// <summary>
    /// Rtd1 and Rtd2 are the trace's two sensors, and Circuit is the device address of the trace
    /// that alarm topics are built on.
    /// </summary>
    private const string Circuit = "AB12CD3410000101";
    private const string Rtd1 = "5500AA0113300101";
    private const string Rtd2 = "5500AA0113300102";

    private readonly RecordingSubmitter _published = new();
    private readonly ServiceProvider _services;

    public SteamTraceTests()
    {
        var at = DateTimeOffset.UtcNow;
        // Both starting readings are below the 100 degC set point, so no alarm is active before a
        // test sends anything.
        var trace = new SteamTrace(Circuit,
            [new SetPoint(new Setting(Circuit, EmbryxCircuitSetting.TemperatureHighAlarm, new UnitValue(100, "degC")), new HighTemperatureStrategy())],
            new ConcurrentDictionary<RtdAddress, Reading>(new Dictionary<RtdAddress, Reading>
            {
                [Rtd1] = new(new UnitValue(80, "degC"), at),
                [Rtd2] = new(new UnitValue(70, "degC"), at),
            }),
            new MinMaxTemperatureStrategy());

        var services = new ServiceCollection();
        services.AddLogHelper();
        services.AddMessageProcessors();
        services.AddSingleton<ISteamTraceCache>(new OneTraceCache(trace));
        services.AddSingleton<IEmbryxMessageSubmitter>(_published);
        services.AddSingleton<ISiteIdProvider>(new TestSiteIdProvider(Site));
        services.AddSingleton<IGatewayIdProvider>(new TestGatewayIdProvider(Gateway));
        _services = services.BuildServiceProvider();
    }

    public void Dispose() => _services.Dispose();

    [Fact]
    public void A_reading_above_the_high_set_point_raises_the_alarm_and_one_back_in_range_releases_it()
    {
        var alarmTopic = $"{Site}.circuits.{Circuit}.alarms.temperatureHigh";

        // 150 on Rtd1 exceeds the 100 degC set point, so exactly one active state is published on
        // the circuit's alarm topic.
        Receive($"{Site}.sensors.{Rtd1}.reading.temperature", 150);
        Assert.Equal("active", Assert.Single(_published.Alarms(alarmTopic)));

        // With Rtd1 at 60 and Rtd2 still at 70, both readings are under 100 again, so normal
        // follows active on the same topic.
        Receive($"{Site}.sensors.{Rtd1}.reading.temperature", 60);
        Assert.Equal(new[] { "active", "normal" }, _published.Alarms(alarmTopic));
    }

    [Fact]
    public void An_acknowledgement_from_the_gateway_acknowledges_the_active_alarm()
    {
        var alarmTopic = $"{Site}.circuits.{Circuit}.alarms.temperatureHigh";
        // The alarm is raised from the other sensor, 120 on Rtd2, before the acknowledgement
        // arrives.
        Receive($"{Site}.sensors.{Rtd2}.reading.temperature", 120);

        // The ack arrives on the gateway's topic, not the site's, with value 1, and adds
        // acknowledged after active.
        Receive($"{Gateway}.circuits.{Circuit}.alarms.temperatureHigh.ack", 1);

        Assert.Equal(new[] { "active", "acknowledged" }, _published.Alarms(alarmTopic));
    }

    [Fact]
    public void A_getAll_request_is_answered_once_per_rtd_of_the_trace()
    {
        Receive($"{Gateway}.circuits.{Circuit}.readings.getAll", 0);

        // The reply topics are sorted, so their order is not part of the check; one reply is
        // expected for each RTD, both on gateway topics.
        var replies = _published.AllMessages.Select(m => m.Topic).OrderBy(t => t).ToArray();
        Assert.Equal(new[]
        {
            $"{Gateway}.circuits.5500AA0113000101.readings.getAll",
            $"{Gateway}.circuits.5500AA0113000102.readings.getAll",
        }, replies);
    }

    [Fact]
    public void A_reading_that_is_not_a_number_is_ignored()
    {
        // The value is passed with its quotes, so the JSON carries the string n/a where a number
        // is expected, and nothing at all is published.
        Receive($"{Site}.sensors.{Rtd1}.reading.temperature", "\"n/a\"");

        Assert.Empty(_published.AllMessages);
    }

    /// <summary>
    /// The raw string's $$$ prefix makes triple braces the interpolation and leaves single braces
    /// as literal JSON. The value goes in unquoted, so 150 gives "value":150.
    /// </summary>
    private void Receive(string topic, object value)
    {
        // A scope for each message, so any scoped services the converter and processor use are new
        // for every call.
        using var scope = _services.CreateScope();
        var message = scope.ServiceProvider.GetRequiredService<IMessageConverter>().FromRabbitMqMessage(new RabbitMqMessage
        {
            Topic = topic,
            Data = $$$"""{"meta":{},"data":{"value":{{{value}}},"units":"degC","timestamp":"2024-03-01_10:00:00.000"}}""",
        });
        scope.ServiceProvider.GetRequiredService<IGalviniaMessageProcessor>().ProcessMessage(message);
    }

    /// <summary>
    /// Serves the one trace. Lookups by RTD find it only when it holds that address; lookups by
    /// device address return true only when the addresses match, though the out value is set either
    /// way.
    /// </summary>
    private sealed class OneTraceCache(SteamTrace trace) : ISteamTraceCache
    {
        public IEnumerable<SteamTrace> GetAllSteamTraces() => [trace];

        public IEnumerable<SteamTrace> GetSteamTracesByRtdAddress(RtdAddress rtdAddress) =>
            trace.RtdAddresses.Contains(rtdAddress) ? [trace] : [];

        public bool TryGetSteamTraceByAddress(DeviceAddress deviceAddress, out SteamTrace steamTrace)
        {
            steamTrace = trace;
            return trace.DeviceAddress == deviceAddress;
        }
    }
}
