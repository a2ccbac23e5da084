/*
 * Runs alarm messages through the AlarmReceiver's processors: the constructor builds that
 * program's services afresh, puts recorders in place of the two command handlers and fixed site
 * and gateway providers, and resolves a single IGalviniaMessageProcessor. Each test sends messages
 * to it in order and then reads what the recorders captured. xUnit creates a new instance for each
 * test, so the recorders and the provider start new every time. Within a test, earlier messages
 * decide how later ones are handled, through the alarm state cache.
 */
extern alias AlarmReceiver;

using AlarmReceiver::Galvinia.TraceNetCloud.AlarmReceiver.IoC;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Alarms.Commands;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Controllers.Commands;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;
using Galvinia.TraceNetCloud.Dalrevik.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.Interfaces.Processors;
using Galvinia.TraceNetCloud.Tests.Shared;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Galvinia.TraceNetCloud.Tests.AlarmReceiver;

/// <summary>
/// Alarm messages go through the AlarmReceiver's own processors and its alarm state cache, wired as
/// its Program does; the command handlers (SQL) and the site/gateway-id providers are doubles.
/// </summary>
public class AlarmReceiverTests
{
    /// <summary>
    /// Differs from the T2000 circuit id only in the segment after the first eight characters ("05"
    /// here, "12" there).
    /// </summary>
    private const string CircuitId = "0A1B2C3D05000101";
    /// <summary>
    /// The T2000 test expects the availability command for this circuit to carry the id with its
    /// last two characters as "00", i.e. "0A1B2C3D12000100".
    /// </summary>
    private const string T2000CircuitId = "0A1B2C3D12000101";
    /// <summary>
    /// Messages carry this as Unix milliseconds, so a whole-millisecond instant lets EventDate be
    /// compared exactly with Assert.Equal.
    /// </summary>
    private static readonly DateTimeOffset SentAt = DateTimeOffset.FromUnixTimeMilliseconds(1_700_000_000_000);

    private readonly Recorder<AddAlarmStateCommand> _alarmStates;
    /// <summary>
    /// Number of alarm-state writes still to fail; the recorder's callback reads it.
    /// </summary>
    private int _failingWrites;
    private readonly Recorder<UpdateControllerAvailabilityCommand> _availabilities = new();
    private readonly IGalviniaMessageProcessor _processor;

    public AlarmReceiverTests()
    {
        // Post-decrement: with _failingWrites = 1 the first write sees 1 > 0 and throws, leaving
        // 0; the next sees 0 and goes through. Later calls drive it negative, which still never
        // throws.
        _alarmStates = new(_ => { if (_failingWrites-- > 0) throw new InvalidOperationException("no database"); });
        var services = ReceiverServices.Create();
        services.AddCaches();
        services.AddMessageProcessors();
        // Registered after AddMessageProcessors; a single service resolved from Microsoft's
        // container comes from its last registration, so these doubles replace any earlier ones.
        services.AddSingleton<ICommandHandler<AddAlarmStateCommand>>(_alarmStates);
        services.AddSingleton<ICommandHandler<UpdateControllerAvailabilityCommand>>(_availabilities);
        services.AddSingleton<ISiteIdProvider>(new TestSiteIdProvider());
        services.AddSingleton<IGatewayIdProvider>(new TestGatewayIdProvider());

        _processor = services.BuildServiceProvider().CreateScope().ServiceProvider
            .GetRequiredService<IGalviniaMessageProcessor>();
    }

    /// <summary>
    /// The $$ raw string keeps single braces as JSON; only {{value}} is filled in. The value is
    /// placed inside quotes, so it always arrives as a JSON string.
    /// </summary>
    private static EmbryxMessage Message(string topic, string value) =>
        new(topic, $$"""{ "meta": {}, "data": { "value": "{{value}}" } }""", SentAt.ToUnixTimeMilliseconds());

    /// <summary>
    /// Topic: site, circuit id, alarm type "temperatureHigh", then the device index 2 that the
    /// first test expects back as DeviceIndex.
    /// </summary>
    private static EmbryxMessage HighTemperature(string value) =>
        Message($"testsite.circuits.{CircuitId}.alarms.temperatureHigh.2", value);

    [Fact]
    public void An_active_alarm_is_recorded_with_its_type_and_state()
    {
        _processor.ProcessMessage(HighTemperature("active"));

        var command = Assert.Single(_alarmStates.Commands);
        Assert.Equal(CircuitId, command.ExternalId);
        Assert.Equal(EmbryxAlarmType.TemperatureHigh, command.AlarmType);
        Assert.Equal(EmbryxAlarmState.Active, command.AlarmState);
        Assert.Equal(2, command.DeviceIndex);
        Assert.Equal(SentAt, command.EventDate);
    }

    [Fact]
    public void The_same_state_twice_is_recorded_once_and_a_new_state_again()
    {
        // The repeated "active" is expected to produce no second command, while the change to
        // "normal" does: only state changes are written.
        _processor.ProcessMessage(HighTemperature("active"));
        _processor.ProcessMessage(HighTemperature("active"));
        _processor.ProcessMessage(HighTemperature("normal"));

        Assert.Equal(new[] { EmbryxAlarmState.Active, EmbryxAlarmState.Normal },
            _alarmStates.Commands.Select(c => c.AlarmState));
    }

    [Fact]
    public void A_clear_request_from_the_gateway_is_recorded_as_normal()
    {
        // A gateway-prefixed topic ending in ".clear", with "{}" as its value, is expected to come
        // out as a Normal state of the same alarm type.
        _processor.ProcessMessage(Message($"testgateway.circuits.{CircuitId}.alarms.temperatureHigh.2.clear", "{}"));

        var command = Assert.Single(_alarmStates.Commands);
        Assert.Equal(EmbryxAlarmType.TemperatureHigh, command.AlarmType);
        Assert.Equal(EmbryxAlarmState.Normal, command.AlarmState);
    }

    [Fact]
    public void A_comm_error_status_is_recorded_as_an_active_comm_error_alarm()
    {
        _processor.ProcessMessage(Message($"testsite.circuits.{CircuitId}.config.status", "comm_error"));

        var command = Assert.Single(_alarmStates.Commands);
        Assert.Equal(CircuitId, command.ExternalId);
        Assert.Equal(EmbryxAlarmType.CommError, command.AlarmType);
        Assert.Equal(EmbryxAlarmState.Active, command.AlarmState);
    }

    [Fact]
    public void A_comm_error_whose_write_failed_is_written_by_the_next_one()
    {
        // The first comm_error write throws; the test expects the second message to be written,
        // not skipped as already recorded, leaving exactly one command.
        _failingWrites = 1;
        _processor.ProcessMessage(Message($"testsite.circuits.{CircuitId}.config.status", "comm_error"));
        _processor.ProcessMessage(Message($"testsite.circuits.{CircuitId}.config.status", "comm_error"));

        var command = Assert.Single(_alarmStates.Commands);
        Assert.Equal(EmbryxAlarmType.CommError, command.AlarmType);
        Assert.Equal(EmbryxAlarmState.Active, command.AlarmState);
    }

    [Theory]
    [InlineData("\"comm_error\"", false)]
    [InlineData("3", true)]
    public void A_T2000_alarm_value_goes_to_the_config_status_processor(string value, bool isAvailable)
    {
        // The body is built here rather than with Message, because Message always quotes its
        // value: "\"comm_error\"" arrives as a JSON string and 3 as a JSON number. A string
        // comm_error is expected to mean unavailable, a number available, and neither is written
        // as an alarm state.
        _processor.ProcessMessage(new EmbryxMessage($"testsite.circuits.{T2000CircuitId}.alarms.value",
            $$"""{ "meta": {}, "data": { "value": {{value}} } }""", SentAt.ToUnixTimeMilliseconds()));

        var command = Assert.Single(_availabilities.Commands);
        Assert.Equal("0A1B2C3D12000100", command.ExternalId);
        Assert.Equal(isAvailable, command.IsAvailable);
        Assert.Empty(_alarmStates.Commands);
    }

    [Fact]
    public void A_deleted_circuit_loses_its_cached_alarm_states()
    {
        _processor.ProcessMessage(HighTemperature("active"));
        // The circuit-deleted event for the same external id must drop the cached Active state, so
        // the second identical "active" is written again, making 2 commands.
        _processor.ProcessMessage(new GenesisServerDomainEventMessageV1(
            "GenesisServer.v1.DomainEvent.CircuitDeletedEvent", $$"""{ "ExternalId": "{{CircuitId}}" }"""));
        _processor.ProcessMessage(HighTemperature("active"));

        Assert.Equal(2, _alarmStates.Commands.Count);
    }
}
