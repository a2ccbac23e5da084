/*
 * Sends Embryx setting messages through the SettingReceiver's registered processor and its
 * SettingCache. The accumulator, device-id cache and AddPanelSettingsCommand handler are replaced
 * by recorders. Circuit and network-device settings should arrive as SettingDto values, a repeated
 * value should be dropped, and model codes should be decoded or refused. Panel settings should go
 * to the panel command instead of the accumulator. Each test instance builds its own provider, so
 * the cache starts empty.
 */
using System.Collections.Concurrent;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Panels.Commands;
using Galvinia.TraceNetCloud.Command.Interfaces;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.TraceNetCloud.SettingReceiver.Caches;
using Galvinia.TraceNetCloud.SettingReceiver.Definitions;
using Galvinia.TraceNetCloud.SettingReceiver.IoC;
using Galvinia.Util.Interfaces.Processors;
using Galvinia.TraceNetCloud.Tests.Shared;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Galvinia.TraceNetCloud.Tests.SettingReceiver;

/// <summary>
/// Setting messages go through the SettingReceiver's own processors and its SettingCache, wired as its
/// Program does; device ids (dbo.Device), the SQL batch writer and the panel command are doubles.
/// </summary>
public class SettingReceiverTests
{
    private const string CircuitId = "0A1B2C3D12000001";
    private const string BridgeId = "0A1B2C3D00000000";
    private const string PanelId = "0A1B2C3D13000100";
    private static readonly Guid DeviceId = Guid.NewGuid();

    private readonly RecordingAccumulator _accumulator = new();
    /// <summary>
    /// Records each AddPanelSettingsCommand in place of the handler that would save panel settings.
    /// </summary>
    private readonly Recorder<AddPanelSettingsCommand> _panelCommands = new();
    private readonly IEmbryxMessageProcessor _processor;

    public SettingReceiverTests()
    {
        var services = ReceiverServices.Create();
        services.AddMessageProcessors();
        services.AddSingleton<IDeviceIdCache>(new OneDeviceIdCache());
        services.AddSingleton<ISettingAccumulator>(_accumulator);
        services.AddSingleton<ICommandHandler<AddPanelSettingsCommand>>(_panelCommands);

        _processor = services.BuildServiceProvider().CreateScope().ServiceProvider
            .GetRequiredService<IEmbryxMessageProcessor>();
    }

    /// <summary>
    /// Wraps the data JSON in an envelope with an empty meta object; with $$, {{data}} is the
    /// interpolation and single braces stay literal JSON.
    /// </summary>
    private static EmbryxMessage Message(string topic, string data) =>
        new(topic, $$"""{ "meta": {}, "data": {{data}} }""", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());

    [Fact]
    public void A_circuit_setting_message_reaches_the_accumulator_as_a_setting()
    {
        // The trailing 2 in the topic comes back as the SettingDto's last field.
        _processor.ProcessMessage(Message($"testsite.circuits.{CircuitId}.settings.temperature.maintain.2",
            """{ "value": 65.54, "units": "degC" }"""));

        var setting = Assert.Single(_accumulator.Settings);
        // The value 65.54 is stored as the text "65.5", one decimal place, and "degC" passes
        // through unchanged.
        Assert.Equal(new SettingDto(DeviceId, nameof(EmbryxCircuitSetting.TemperatureMaintain), "65.5", "degC", 2), setting);
    }

    [Fact]
    public void The_same_value_twice_is_kept_once_and_a_changed_value_again()
    {
        var topic = $"testsite.circuits.{CircuitId}.settings.temperature.maintain";

        _processor.ProcessMessage(Message(topic, """{ "value": 40, "units": "degC" }"""));
        _processor.ProcessMessage(Message(topic, """{ "value": 40, "units": "degC" }"""));
        _processor.ProcessMessage(Message(topic, """{ "value": 45, "units": "degC" }"""));

        // The second 40 equals the cached value and is dropped, while 45 differs and is kept. Both
        // are formatted with one decimal, as "40.0" and "45.0".
        Assert.Equal(new[] { "40.0", "45.0" }, _accumulator.Settings.Select(s => s.Value));
    }

    [Fact]
    public void A_network_device_model_code_is_decoded()
    {
        // Fields from the lowest bits: relay M (11), relay S (10), display M (01), monitoring C (11),
        // approval Z (0011), LED ring without letters (01).
        _processor.ProcessMessage(Message($"testsite.devices.{BridgeId}.config.modelCode", """{ "value": "5083" }"""));

        var setting = Assert.Single(_accumulator.Settings);
        Assert.Equal(nameof(EmbryxNetworkDeviceSetting.ModelCode), setting.SettingType);
        Assert.Equal("GN-D-M-S-M-C-Z", setting.Value);
    }

    [Fact]
    public void A_model_code_that_is_no_number_is_refused()
    {
        // Parsing "GN-D" as a number throws FormatException out of ProcessMessage, and nothing
        // reaches the accumulator.
        Assert.Throws<FormatException>(() =>
            _processor.ProcessMessage(Message($"testsite.devices.{BridgeId}.settings.modelCode", """{ "value": "GN-D" }""")));
        Assert.Empty(_accumulator.Settings);
    }

    [Fact]
    public void A_panel_setting_of_context_13_is_saved_by_the_panel_command()
    {
        _processor.ProcessMessage(Message($"testsite.devices.{PanelId}.settings.name", """{ "value": "Panel 7" }"""));

        var command = Assert.Single(_panelCommands.Commands);
        // The command carries the panel's external id and settings keyed by panel setting and a
        // byte, here 0.
        Assert.Equal(PanelId, command.ExternalId);
        var (key, value) = Assert.Single(command.Settings);
        Assert.Equal((EmbryxPanelSetting.Name, (byte)0), key);
        Assert.Equal("Panel 7", value.Value);
        // The panel setting goes only to the command, never to the accumulator.
        Assert.Empty(_accumulator.Settings);
    }

    private sealed class RecordingAccumulator : ISettingAccumulator
    {
        /// <summary>
        /// A thread-safe queue keeps settings in arrival order for the assertions.
        /// </summary>
        public ConcurrentQueue<SettingDto> Settings { get; } = new();

        public void SetCancellationToken(CancellationToken cancellationToken) { }

        public void AddSetting(SettingDto setting) => Settings.Enqueue(setting);
    }

    private sealed class OneDeviceIdCache : IDeviceIdCache
    {
        /// <summary>
        /// Every external id maps to DeviceId and every device to CircuitId, so the bridge and
        /// panel ids resolve as well.
        /// </summary>
        public IEnumerable<Guid> GetDeviceIds(string externalId) => new[] { DeviceId };

        public string GetExternalId(Guid deviceId) => CircuitId;

        public void ForceRefresh() { }
    }
}
