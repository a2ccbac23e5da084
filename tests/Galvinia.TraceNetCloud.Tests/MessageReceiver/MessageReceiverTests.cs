/*
 * Wires the message receiver's processors into a service collection and replaces the command
 * handlers, site id provider, broker publisher and identity generator with recorders and fixed
 * implementations. Tests feed processors EmbryxMessage values built from topics and JSON data,
 * then inspect which commands or published messages came out. The communication monitor keeps its
 * timer and device map in static fields and loads stored availability from SQL Server when it is
 * built. So the tests hold its static refresh lock while resolving the processor, and they shorten
 * its check interval and timeout so availability changes show within about a second.
 */
using System.Reflection;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Circuits.Commands;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Controllers.Commands;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Firmware.Commands;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Messages.Commands;
using Galvinia.TraceNetCloud.Command.CommandHandlers.NetworkDevices.Commands;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Sensors.Commands;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Dalrevik;
using Galvinia.TraceNetCloud.Dalrevik.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.TraceNetCloud.MessageReceiver.IoC;
using Galvinia.TraceNetCloud.MessageReceiver.Processors;
using Galvinia.TraceNetCloud.MessageReceiver.Services;
using Galvinia.TraceNetCloud.MessageReceiver.Services.Definitions;
using Galvinia.TraceNetCloud.Tests.Shared;
using Galvinia.Util.Interfaces;
using Galvinia.Util.Interfaces.Processors;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Galvinia.TraceNetCloud.Tests.MessageReceiver;

/// <summary>
/// The MessageReceiver's classes wired as its Program does; command handlers (SQL), the site-id
/// provider and the broker publisher are recorders.
/// </summary>
public class MessageReceiverTests
{
    /// <summary>
    /// External id of the bridge that the firmware and heartbeat tests send from; availability
    /// assertions filter on it.
    /// </summary>
    private const string BridgeId = "0A1B2C3D00000000";
    // On another bridge than BridgeId, so the monitor-timer test sees only its own bridge.
    private const string ControllerId = "0B1B2C3D12000100";

    private readonly Recorder<SetDeviceFirmwareVersionCommand> _firmwareVersions = new();
    // The monitors' timer and device map are static, so each test's monitor checks every test's
    // devices: all get the same timings and this one recorder.
    private static readonly Recorder<UpdateNetworkDeviceAvailabilityCommand> _availabilities = new();
    /// <summary>
    /// Per-instance recorders; xUnit builds a new instance for each test, so these start empty each
    /// time, unlike the static availability recorder.
    /// </summary>
    private readonly Recorder<AddMessageCommand> _loggedMessages = new();
    private readonly Recorder<UpdateControllerAvailabilityCommand> _controllerAvailabilities = new();
    private readonly RecordingSubmitter _published = new();
    private readonly ServiceProvider _provider;

    public MessageReceiverTests()
    {
        var services = ReceiverServices.Create();
        services.AddMessageProcessors();
        services.AddSingleton<ICommandHandler<SetDeviceFirmwareVersionCommand>>(_firmwareVersions);
        services.AddSingleton<ICommandHandler<UpdateNetworkDeviceAvailabilityCommand>>(_availabilities);
        services.AddSingleton<ICommandHandler<AddMessageCommand>>(_loggedMessages);
        services.AddSingleton<ICommandHandler<SetDeviceFirmwareDateCommand>>(new Recorder<SetDeviceFirmwareDateCommand>());
        services.AddSingleton<ICommandHandler<UpdateFirmwareCompletionDateCommand>>(new Recorder<UpdateFirmwareCompletionDateCommand>());
        services.AddSingleton<ICommandHandler<RecordFirmwareUpdateProgressCommand>>(new Recorder<RecordFirmwareUpdateProgressCommand>());
        services.AddSingleton<ICommandHandler<UpdateControllerAvailabilityCommand>>(_controllerAvailabilities);
        services.AddSingleton<ICommandHandler<UpdateCircuitAvailabilityCommand>>(new Recorder<UpdateCircuitAvailabilityCommand>());
        services.AddSingleton<ICommandHandler<UpdateSensorAvailabilityCommand>>(new Recorder<UpdateSensorAvailabilityCommand>());
        services.AddSingleton<ISiteIdProvider>(new TestSiteIdProvider());
        services.AddSingleton<IEmbryxMessageSubmitter>(_published);
        services.AddSingleton<IIdentityGenerationService>(new NewGuidService());
        _provider = services.BuildServiceProvider();
        // The settings object is changed after the provider is built; the tests rely on the
        // provider returning this same object on later calls, so the new values reach the
        // monitors.
        var settings = _provider.GetRequiredService<IGenesisServerSettingsProvider>().GetConfigSettings().MessageReceiverSettings;
        // With checks every 100 ms and a 1 s timeout, a bridge heard from once is reported
        // unavailable about a second later, well inside WaitFor's ten seconds.
        settings.CommsErrorCheckIntervalMilliseconds = 100;
        settings.CommsErrorTimeoutMilliseconds = 1000;
    }

    /// <summary>
    /// Wraps the data in the meta/data envelope and stamps the current Unix time in milliseconds;
    /// with $$ the doubled braces interpolate data and single braces stay literal JSON.
    /// </summary>
    private static EmbryxMessage Message(string topic, string data) =>
        new(topic, $$"""{ "meta": {}, "data": {{data}} }""", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());

    [Fact]
    public void A_firmware_version_info_message_sets_the_device_firmware_version()
    {
        // A new scope gives fresh scoped dependencies, while the singleton recorders keep the
        // commands visible to the test.
        var processor = _provider.CreateScope().ServiceProvider.GetRequiredService<IFirmwareInformationProcessor>();

        processor.ProcessMessage(Message($"testsite.devices.{BridgeId}.info.version", """{ "value": "2.4.1" }"""));

        var command = Assert.Single(_firmwareVersions.Commands);
        Assert.Equal(BridgeId, command.ExternalId);
        Assert.Equal("2.4.1", command.FirmwareVersion);
    }

    [Fact]
    public void An_info_message_of_another_property_sets_no_firmware_version()
    {
        var processor = _provider.CreateScope().ServiceProvider.GetRequiredService<IFirmwareInformationProcessor>();

        // Same value under a different property: only 'version' under info sets the firmware
        // version.
        processor.ProcessMessage(Message($"testsite.devices.{BridgeId}.info.serialnumber", """{ "value": "2.4.1" }"""));

        Assert.Empty(_firmwareVersions.Commands);
    }

    [Fact]
    public void The_clock_sync_message_carries_the_utc_time()
    {
        var before = DateTimeOffset.UtcNow.AddSeconds(-1);

        // Only resolving the clock sync service is done here, and that alone must publish exactly
        // one clockSync message.
        _provider.GetRequiredService<IClockSyncService>();

        var (topic, body) = Assert.Single(_published.Data);
        Assert.Equal("clockSync", topic);
        var data = JObject.Parse(System.Text.Encoding.UTF8.GetString(body))["data"]!;
        var sent = EmbryxTime.ParseEmbryxTime((string)data["value"]!);
        // The value must be a four-digit year, month and day, an underscore, then time with
        // milliseconds, the shape EmbryxTime parses above.
        Assert.Matches(@"^\d{4}-\d{2}-\d{2}_\d{2}:\d{2}:\d{2}\.\d{3}$", (string)data["value"]!);
        // The range is widened by a second on each side to absorb clock resolution and the
        // millisecond rounding of the sent value.
        Assert.InRange(sent, before, DateTimeOffset.UtcNow.AddSeconds(1));
        Assert.Equal("none", (string)data["units"]!);
    }

    [Fact]
    public async Task A_silent_bridge_is_made_unavailable_and_available_again_by_its_next_message()
    {
        var processor = ResolveWithoutTheDatabaseLoad();

        // The first heartbeat is logged as one message and starts this bridge's timeout; with no
        // further message the monitor then reports it unavailable.
        processor.ProcessMessage(Message($"testsite.devices.{BridgeId}.status.heartbeat", """{ "value": "available" }"""));
        Assert.Single(_loggedMessages.Commands);
        await WaitFor(() => _availabilities.Commands.Any(c => c.ExternalId == BridgeId));
        Assert.False(_availabilities.Commands.Single(c => c.ExternalId == BridgeId).IsAvailable);

        // The next heartbeat brings a second availability command for this bridge, now available.
        // Filtering by BridgeId ignores devices from other tests in the shared recorder.
        processor.ProcessMessage(Message($"testsite.devices.{BridgeId}.status.heartbeat", """{ "value": "available" }"""));
        await WaitFor(() => _availabilities.Commands.Count(c => c.ExternalId == BridgeId) == 2);
        Assert.True(_availabilities.Commands.Last(c => c.ExternalId == BridgeId).IsAvailable);
    }

    [Fact]
    public void A_controller_that_talks_again_after_a_comm_error_is_marked_available()
    {
        var processor = ResolveWithoutTheDatabaseLoad();

        // A comm_error status alone issues no controller command; the heartbeat that follows is
        // what marks the controller available, exactly once.
        processor.ProcessMessage(Message($"testsite.devices.{ControllerId}.config.status", """{ "value": "comm_error" }"""));
        Assert.Empty(_controllerAvailabilities.Commands);
        processor.ProcessMessage(Message($"testsite.devices.{ControllerId}.status.heartbeat", """{ "value": "available" }"""));

        var command = Assert.Single(_controllerAvailabilities.Commands);
        Assert.Equal(ControllerId, command.ExternalId);
        Assert.True(command.IsAvailable);
    }

    [Fact]
    public void With_LogMessagesToFile_each_message_is_written_to_the_message_file()
    {
        // Set on the shared settings object before the processor is resolved, so the processor
        // sees it from its first message.
        _provider.GetRequiredService<IGenesisServerSettingsProvider>().GetConfigSettings().MessageReceiverSettings.LogMessagesToFile = true;
        var value = Guid.NewGuid().ToString();

        // The id differs from BridgeId, so assertions filtered by BridgeId ignore this device; the
        // GUID value makes the logged line unique to this run.
        ResolveWithoutTheDatabaseLoad().ProcessMessage(Message("testsite.devices.0C1B2C3D00000000.status.heartbeat", $$"""{ "value": "{{value}}" }"""));

        // Flush writes NLog's buffered entries first. The file is named by local date under
        // Common/Logs/<process name> in the working directory, and it is opened with ReadWrite
        // sharing because the logger may still hold it open.
        NLog.LogManager.Flush();
        using var file = new FileStream(Path.Combine(Environment.CurrentDirectory, "Common", "Logs", System.Diagnostics.Process.GetCurrentProcess().ProcessName, $"{DateTime.Now:yyyy-MM-dd}.messages.log"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        Assert.Contains(value, new StreamReader(file).ReadToEnd());
    }

    /// <summary>
    /// The monitor loads the bridges' stored availability from SQL Server when it is built, which
    /// this machine lacks. It skips that load while another refresh holds its lock, so the test
    /// holds that lock (from another thread) while the processor and its monitor are built.
    /// </summary>
    private IEmbryxMessageProcessor ResolveWithoutTheDatabaseLoad()
    {
        // Reads the private static _refreshLock by reflection; if the field is renamed, GetField
        // returns null and the test fails here.
        var refreshLock = typeof(NetworkDeviceCommunicationMonitor)
            .GetField("_refreshLock", BindingFlags.NonPublic | BindingFlags.Static)!.GetValue(null)!;
        using var held = new ManualResetEventSlim();
        using var release = new ManualResetEventSlim();
        // The lock is taken on a pool thread because .NET locks are reentrant: if the test thread
        // held it, the monitor built on that same thread would enter it and run the database load.
        var holder = Task.Run(() =>
        {
            lock (refreshLock)
            {
                held.Set();
                release.Wait();
            }
        });
        // Resolution starts only once the holder task owns the lock.
        held.Wait();
        try
        {
            return _provider.CreateScope().ServiceProvider.GetRequiredService<IEmbryxMessageProcessor>();
        }
        finally
        {
            // The lock is released only after resolution, and the holder task is waited on so no
            // thread stays blocked past this call.
            release.Set();
            holder.Wait();
        }
    }

    private static async Task WaitFor(Func<bool> condition)
    {
        // Polls every 50 ms for up to ten seconds; the final check after the loop turns a timeout
        // into a failed assertion.
        var deadline = DateTime.UtcNow.AddSeconds(10);
        while (!condition() && DateTime.UtcNow < deadline) await Task.Delay(50);
        Assert.True(condition(), "timed out");
    }
}
