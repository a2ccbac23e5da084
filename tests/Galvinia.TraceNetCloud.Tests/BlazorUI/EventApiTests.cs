/*
 * Checks the v1/event API two ways. EventApiTests builds the web program's services and calls
 * EventController's actions directly, checking that the same message object reaches an observer on
 * the hub resolved from that provider. EventSenderTests starts the whole web program over HTTP,
 * points RestUrl at its own address and has the real senders (post-commit subscribers, a saga,
 * DeviceReceiver processors) post to it. It then waits for matching lines in one Received object
 * that every row of the fixture shares. Because that state is shared, results are checked with
 * Contains, and RestHelper's skip flag is reset before each test.
 */
extern alias DeviceReceiver;

using System.Collections.Concurrent;
using System.Reflection;
using DeviceReceiver::Galvinia.TraceNetCloud.DeviceReceiver.Definitions;
using DeviceReceiver::Galvinia.TraceNetCloud.DeviceReceiver.IoC;
using Galvinia.TraceNetCloud.BlazorUI;
using Galvinia.TraceNetCloud.BlazorUI.API;
using Galvinia.TraceNetCloud.BlazorUI.API.EventMessages;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces.Observers;
using Galvinia.TraceNetCloud.BlazorUI.Services.Global;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Controllers.Commands;
using Galvinia.TraceNetCloud.Command.DomainEventHandlers.PostCommit;
using Galvinia.TraceNetCloud.Command.Interfaces;
using Galvinia.TraceNetCloud.Command.Sagas;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Core.Extensions;
using static Galvinia.TraceNetCloud.Dalrevik.EmbryxEnums;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Readings;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.TraceNetCloud.Domain.Entities.Firmware;
using Galvinia.TraceNetCloud.Domain.Entities.Readings;
using Galvinia.TraceNetCloud.Domain.Events.Circuits;
using Galvinia.TraceNetCloud.Domain.Events.Controllers;
using Galvinia.TraceNetCloud.Domain.Events.Firmware;
using Galvinia.TraceNetCloud.Domain.Events.NetworkDevices;
using Galvinia.TraceNetCloud.Domain.Events.Readings;
using Galvinia.TraceNetCloud.Domain.Events.Sensors;
using Galvinia.TraceNetCloud.Tests.Shared;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Xunit;

namespace Galvinia.TraceNetCloud.Tests.BlazorUI;

/// <summary>
/// The v1/event API as the web program wires it (Program.AddServices): each endpoint hands its
/// message to the observers of its event hub or to its listeners.
/// </summary>
public sealed class EventApiTests : IDisposable
{
    /// <summary>
    /// Kept so that Dispose can release every service the provider created.
    /// </summary>
    private readonly ServiceProvider _provider;
    private readonly EventController _controller;

    public EventApiTests()
    {
        var services = new ServiceCollection();
        services.AddLogging();
        Program.AddServices(services);
        _provider = services.BuildServiceProvider();
        // ActivatorUtilities fills the controller's constructor from the provider, so the
        // controller does not have to be registered as a service.
        _controller = ActivatorUtilities.CreateInstance<EventController>(_provider);
    }

    /// <summary>
    /// Each row pairs a message type name, used as the failure text, with a non-generic closure.
    /// MemberData cannot supply type arguments, so the generic hub and message types are fixed
    /// inside the closure when Endpoint is called.
    /// </summary>
    public static IEnumerable<object[]> HubEndpoints()
    {
        yield return Endpoint<AlarmEventHub, AlarmStateUpdatedMessage>((c, m) => c.TriggerNewAlarmStateEvent(m));
        yield return Endpoint<BridgeCreatedEventHub, BridgeCreatedMessage>((c, m) => c.BridgeCreatedEvent(m));
        yield return Endpoint<DeviceRegistrationChangedEventHub, DeviceRegistrationChangedMessage>((c, m) => c.DeviceRegistrationChangedEvent(m));
        yield return Endpoint<PanelChangedEventHub, PanelChangedMessage>((c, m) => c.PanelChangedEvent(m));
        yield return Endpoint<ControllerChangedEventHub, ControllerChangedMessage>((c, m) => c.ControllerChangedEvent(m));
        yield return Endpoint<ExceptionHandlerEventHub, GenericExceptionMessage>((c, m) => c.ExceptionArrivedEvent(m));
        yield return Endpoint<HealthStatEventHub, HealthStatChangedMessage>((c, m) => c.HealthStatEvent(m));
    }

    /// <summary>
    /// TMessage needs a parameterless constructor so that a blank message can be posted; THub must
    /// be the hub for that message type.
    /// </summary>
    private static object[] Endpoint<THub, TMessage>(Func<EventController, TMessage, IActionResult> post)
        where THub : EventHubBase<TMessage> where TMessage : IEventMessage, new()
        => new object[] { typeof(TMessage).Name, new Func<IServiceProvider, EventController, bool>((provider, controller) =>
        {
            var observer = new RecordingObserver<TMessage>();
            // The check passes only if the controller and this lookup reach the same hub instance
            // from the same provider.
            provider.GetRequiredService<THub>().RegisterObserver(observer);
            var message = new TMessage();

            var result = post(controller, message);

            // True only when the action returns a plain OkResult and exactly one message arrived,
            // and it is the posted object itself rather than a copy. Single throws on zero or
            // several messages, which fails the test with an exception instead of returning false.
            return result is OkResult && observer.Received.Single() is var received && ReferenceEquals(received, message);
        }) };

    [Theory]
    [MemberData(nameof(HubEndpoints))]
    public void Endpoint_hands_its_message_to_the_observers_of_its_hub(string messageType, Func<IServiceProvider, EventController, bool> postAndCheck)
    {
        Assert.True(postAndCheck(_provider, _controller), messageType);
    }

    [Fact]
    public void Comm_status_reaches_the_device_communication_observers()
    {
        var observer = new RecordingCommObserver();
        // The non-generic EventHub holds communication observers through its own registration
        // method, not RegisterObserver.
        _provider.GetRequiredService<EventHub>().RegisterDeviceCommObserver(observer);
        var deviceId = Guid.NewGuid();

        _controller.TriggerCommunicationStatusChangeEvent(new CommStatusChangeMessage { DeviceId = deviceId, IsAvailable = true });

        // The bool is formatted by ToString, hence "True".
        Assert.Equal(new[] { $"comm {deviceId} True" }, observer.Calls);
    }

    public void Dispose() => _provider.Dispose();

    private sealed class RecordingObserver<T> : IEventObserver<T> where T : IEventMessage
    {
        public List<T> Received { get; } = new();
        public void Update(T eventMessage) => Received.Add(eventMessage);
    }

    private sealed class RecordingCommObserver : IDeviceCommunicationStatusObserver
    {
        public List<string> Calls { get; } = new();
        public void ProcessCommStatusChange(Guid deviceId, bool isAvailable) => Calls.Add($"comm {deviceId} {isAvailable}");
        /// <summary>
        /// Card completions are not part of this test, so they are dropped.
        /// </summary>
        public void ProcessT2000CardUpdateComplete(Guid deviceId, bool success) { }
    }
}

/// <summary>
/// Each sender's own body, built and posted by the sender's code (the web program's command side,
/// the DeviceReceiver's card processors) to the v1/event API served over HTTP as the web program
/// serves it (Program.AddServices, MapControllers); what reaches the hubs and listeners.
/// AlarmStateUpdatedPostCommitSubscriber is not here: it reads the device id from SQL Server first.
/// Not run beside other tests: RestHelper skips every send for 30 s after any failed post.
/// </summary>
[Collection(nameof(EventSenderTests))]
[CollectionDefinition(nameof(EventSenderTests), DisableParallelization = true)]
public sealed class EventSenderTests : IClassFixture<EventSenderTests.WebProgram>
{
    /// <summary>
    /// OneDeviceIdCache maps any external id to Id and Id back to this value, so every expected
    /// line pairs the two.
    /// </summary>
    private const string ExternalId = "0A1B2C3D12000100";
    /// <summary>
    /// Static: a single Guid per test run, shared by every row and by the fixture's device id
    /// cache.
    /// </summary>
    private static readonly Guid Id = Guid.NewGuid();
    private static readonly DateTimeOffset At = DateTimeOffset.FromUnixTimeSeconds(1_700_000_000);
    private readonly WebProgram _web;

    public EventSenderTests(WebProgram web)
    {
        _web = web;
        // xUnit constructs this class before each test, so each row starts with RestHelper's
        // private static _skipTrying set to false and is not skipped because an earlier post
        // failed. The type is looked up by name in the assembly of ReadingPostCommitSubscriber; if
        // the name or field is missing, the null-forgiving chain throws NullReferenceException.
        typeof(ReadingPostCommitSubscriber).Assembly.GetType("Galvinia.TraceNetCloud.Command.Helpers.RestHelper")!
            .GetField("_skipTrying", BindingFlags.NonPublic | BindingFlags.Static)!.SetValue(null, false);
    }

    /// <summary>
    /// Rows show how values are changed on the way. The 12.34 °C reading is expected as "12.3". The
    /// open-join change from "false" to "true" gives both an openjoin line and a setting line with
    /// an empty unit. The unit "none" and the unit "degC" arrive as an empty unit and as "°C". For
    /// a changed circuit setting, "10" to "20" arrives as "20 20". Every reverted event becomes an
    /// Info app message "&lt;name&gt; &lt;setting&gt; change timed out". The card rows go through
    /// the saga and the DeviceReceiver processors instead of Publish.
    /// </summary>
    public static TheoryData<string, Action<IServiceProvider>, string[]> Senders => new()
    {
        { "reading", web => Publish(web, new ReadingReceivedEvent(Id, new Reading(ExternalId, EmbryxReadingType.Temperature, 12.34, Unit.Celsius, Unit.Celsius, At, 2))),
            new[] { $"reading {Id} {ExternalId} 2 Temperature 12.3 °C" } },
        { "open joining, network device setting changed", web => Publish(web, new NetworkDeviceSettingChangedEvent(Id, "Bridge 1", "Bridge", ExternalId, EmbryxNetworkDeviceSetting.OpenJoin, "false", "true", "", 0)),
            new[] { $"openjoin {Id} {ExternalId} True", $"setting {Id} Bridge 1 Bridge {ExternalId} OpenJoin true true  0" } },
        { "network device setting requested", web => Publish(web, new NetworkDeviceSettingChangeRequestedEvent(Id, "Bridge 1", "Bridge", ExternalId, EmbryxNetworkDeviceSetting.Name, "a", "b", "none", 0)),
            new[] { $"setting {Id} Bridge 1 Bridge {ExternalId} Name a b  0" } },
        { "circuit setting changed", web => Publish(web, new CircuitSettingChangedEvent(Id, "Circuit 1", ExternalId, EmbryxCircuitSetting.Voltage, "10", "20", Unit.Celsius, Unit.Celsius, 1)),
            new[] { $"setting {Id} Circuit 1 Circuit {ExternalId} Voltage 20 20 °C 1" } },
        { "circuit setting requested", web => Publish(web, new CircuitSettingChangeRequestedEvent(Id, "Circuit 1", ExternalId, EmbryxCircuitSetting.TemperatureMaintain, 1, new("°C", "10"), new("°C", "20"))),
            new[] { $"setting {Id} Circuit 1 Circuit {ExternalId} TemperatureMaintain 10 20 °C 1" } },
        { "controller setting requested", web => Publish(web, new ControllerSettingChangeRequestedEvent(Id, "Controller 1", ExternalId, EmbryxControllerSetting.Name, "a", "b", "degC", 0)),
            new[] { $"setting {Id} Controller 1 Controller {ExternalId} Name a b °C 0" } },
        { "firmware", web => Publish(web, new FirmwareUpdateProgressReportedEvent(Id, ExternalId, "Gateway", null!, new FirmwareUpdateProgress("2.1.0", 40, At, At, null, FirmwareUpdateStatus.InProgress))),
            new[] { $"firmware {Id} {ExternalId} 40 2.1.0 InProgress" } },
        { "registration", web => Publish(web, new ControllerRegistrationStatusChangedEvent(Id, ExternalId, DeviceRegistrationStatus.NotRegistered, DeviceRegistrationStatus.Registered, At)),
            new[] { $"registration {Id} {ExternalId} Registered" } },
        { "circuit setting reverted", web => Publish(web, new CircuitSettingRevertedEvent(Id, "Circuit 1", ExternalId, EmbryxCircuitSetting.Voltage, "1", "2", Unit.Celsius, Unit.Celsius, 0)),
            new[] { "app Timed Out|Info|Circuit 1 Voltage change timed out" } },
        { "controller setting reverted", web => Publish(web, new ControllerSettingRevertedEvent(Id, "Controller 1", ExternalId, EmbryxControllerSetting.Name, "a", "b", "", 0)),
            new[] { "app Timed Out|Info|Controller 1 Name change timed out" } },
        { "network device setting reverted", web => Publish(web, new NetworkDeviceSettingRevertedEvent(Id, "Bridge 1", ExternalId, EmbryxNetworkDeviceSetting.Name, "a", "b", "", 0)),
            new[] { "app Timed Out|Info|Bridge 1 Name change timed out" } },
        { "sensor setting reverted", web => Publish(web, new SensorSettingRevertedEvent(Id, "Sensor 1", ExternalId, EmbryxSensorSetting.Status, "a", "b", "", 0)),
            new[] { "app Timed Out|Info|Sensor 1 Status change timed out" } },
        { "card replacement", web => web.GetRequiredService<ISagaOrchestrator<ReplaceT2000CardCommand>>().Begin(new ReplaceT2000CardCommand(Id, "", "", null)),
            new[] { $"card {Id} True" } },
        { "card added", web => DeviceReceiverProcessor<IT2000CardAddedMessageProcessor>(web).ProcessMessage(CardMessage("addCard", "3")),
            new[] { $"added {ExternalId} 3" } },
        { "card removed", web => DeviceReceiverProcessor<IT2000CardRemovedMessageProcessor>(web).ProcessMessage(CardMessage("removeCard", "4")),
            new[] { $"removed {ExternalId} 4" } },
    };

    [Theory]
    [MemberData(nameof(Senders))]
    public void The_senders_body_arrives_with_its_values(string sender, Action<IServiceProvider> send, string[] expected)
    {
        // App.Services is the running program's root provider, so senders reach the same hub
        // singletons that its controllers use.
        send(_web.App.Services);

        // Posts travel over HTTP and finish after send returns, so the test polls for up to 10 s.
        // SpinUntil returns false on timeout and does not throw; the assertion then lists every
        // line received, including lines from earlier rows.
        SpinWait.SpinUntil(() => expected.All(_web.Received.Lines.Contains), TimeSpan.FromSeconds(10));
        Assert.True(expected.All(_web.Received.Lines.Contains), $"{sender}: {string.Join(" / ", _web.Received.Lines)}");
    }

    /// <summary>A committed domain event goes to the post-commit subscribers, as the command handlers publish it.</summary>
    private static void Publish(IServiceProvider web, IDomainEvent domainEvent)
    {
        using var scope = web.CreateScope();
        // Both services come from one scope; the event is collected first, then PublishEvents is
        // called, and the scope is disposed afterwards.
        scope.ServiceProvider.GetRequiredService<IDomainEventCollector>().Collect(domainEvent);
        scope.ServiceProvider.GetRequiredService<IPostCommitDomainEventPublisher>().PublishEvents();
    }

    /// <summary>A DeviceReceiver processor as that program wires it, posting to the web program here.</summary>
    private static T DeviceReceiverProcessor<T>(IServiceProvider web) where T : notnull
    {
        // A separate container built the way the DeviceReceiver builds its own.
        var services = ReceiverServices.Create();
        services.AddMessageProcessors();
        // Added after AddMessageProcessors, so the web program's settings instance wins, and the
        // processor posts to the RestUrl that the fixture set.
        services.AddSingleton(web.GetRequiredService<IGenesisServerSettingsProvider>());
        return services.BuildServiceProvider().GetRequiredService<T>();
    }

    private static EmbryxMessage CardMessage(string properties, string serial) =>
        new($"testsite.devices.{ExternalId}.info.{properties}", $$"""{ "meta": {}, "data": { "value": "{{serial}}" } }""", At.ToUnixTimeMilliseconds());

    /// <summary>
    /// The web program on a free port, its RestUrl pointing at itself; SQL Server (absent) fails in a
    /// second and the device id cache is a double.
    /// </summary>
    public sealed class WebProgram : IAsyncLifetime
    {
        /// <summary>
        /// Null until InitializeAsync has run.
        /// </summary>
        public WebApplication App { get; private set; } = null!;
        /// <summary>
        /// One instance per fixture: it is registered below both as a listener service and as an
        /// observer on the hubs.
        /// </summary>
        public Received Received { get; } = new();

        public async Task InitializeAsync()
        {
            // The application name points at the web program's assembly rather than the test
            // runner's, which is where MVC looks for the controllers that MapControllers maps.
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ApplicationName = typeof(Program).Assembly.GetName().Name });
            builder.Logging.ClearProviders();
            Program.AddServices(builder.Services);
            // These registrations come after AddServices, so a single resolution of each interface
            // gets the double or Received.
            builder.Services.AddSingleton<IDeviceIdCache>(new OneDeviceIdCache());
            builder.Services.AddSingleton<ICommandHandler<RefreshAllControllerReadingsCommand>>(new Recorder<RefreshAllControllerReadingsCommand>());
            builder.Services.AddSingleton<IDeviceRegistrationListener>(Received);
            builder.Services.AddSingleton<IT2000AddCardMessageListener>(Received);
            builder.Services.AddSingleton<IT2000RemoveCardMessageListener>(Received);
            App = builder.Build();
            App.MapControllers();
            // Port 0 lets the operating system choose a free port; once StartAsync has bound it,
            // App.Urls holds the real address, which is read below.
            App.Urls.Add("http://127.0.0.1:0");
            await App.StartAsync();

            // Connect Timeout=1 keeps each SQL Server attempt to about a second while no server is
            // running.
            var connectionString = "Server=localhost;Database=GenesisServer;Connect Timeout=1;TrustServerCertificate=True".Encrypt();
            // Serializes an anonymous object and populates it onto the settings object from
            // GetAppSettings. Only RestUrl and ConnectionStrings.DefaultConnection change, in
            // place; all other settings keep their values.
            JsonConvert.PopulateObject(JsonConvert.SerializeObject(new { RestUrl = App.Urls.Single(), ConnectionStrings = new { DefaultConnection = connectionString } }),
                App.Services.GetRequiredService<IGenesisServerSettingsProvider>().GetAppSettings());
            // Observers are registered after start and before any test sends, on the app's own hub
            // instances.
            App.Services.GetRequiredService<ReadingEventHub>().RegisterObserver(Received);
            App.Services.GetRequiredService<SettingEventHub>().RegisterObserver(Received);
            App.Services.GetRequiredService<OpenJoiningModeUpdatedEventHub>().RegisterObserver(Received);
            App.Services.GetRequiredService<AppMessageEventHub>().RegisterObserver(Received);
            App.Services.GetRequiredService<FirmwareUpdateProgressChangedEventHub>().RegisterObserver(Received);
            App.Services.GetRequiredService<EventHub>().RegisterDeviceCommObserver(Received);
        }

        public async Task DisposeAsync() => await App.DisposeAsync();
    }

    /// <summary>
    /// Every lookup answers with Id or ExternalId, so the senders need no database to resolve
    /// device ids.
    /// </summary>
    private sealed class OneDeviceIdCache : IDeviceIdCache
    {
        public IEnumerable<Guid> GetDeviceIds(string externalId) => new[] { Id };
        public string GetExternalId(Guid deviceId) => ExternalId;
        public void ForceRefresh() { }
    }

    /// <summary>What arrives, one line per message.</summary>
    public sealed class Received : IEventObserver<NewReadingMessage>, IEventObserver<SettingChangeMessage>, IEventObserver<OpenJoiningModeUpdatedMessage>,
        IEventObserver<AppMessage>, IEventObserver<FirmwareUpdateProgressChangedMessage>, IDeviceCommunicationStatusObserver,
        IDeviceRegistrationListener, IT2000AddCardMessageListener, IT2000RemoveCardMessageListener
    {
        /// <summary>
        /// A concurrent queue, because requests add lines on server threads while the test thread
        /// polls Lines.
        /// </summary>
        private readonly ConcurrentQueue<string> _lines = new();
        public string[] Lines => _lines.ToArray();
        /// <summary>
        /// The null-conditional leaves the value and unit blank when a message has no reading,
        /// instead of throwing.
        /// </summary>
        public void Update(NewReadingMessage m) => _lines.Enqueue($"reading {m.DeviceId} {m.ExternalId} {m.DeviceIndex} {m.ReadingType} {m.Reading?.Value} {m.Reading?.Unit}");
        public void Update(SettingChangeMessage m) => _lines.Enqueue($"setting {m.DeviceId} {m.DeviceName} {m.DeviceType} {m.ExternalId} {m.SettingType} {m.CurrentValue} {m.RequestedValue} {m.Unit} {m.DeviceIndex}");
        public void Update(OpenJoiningModeUpdatedMessage m) => _lines.Enqueue($"openjoin {m.DeviceId} {m.ExternalId} {m.IsActive}");
        public void Update(AppMessage m) => _lines.Enqueue($"app {m.MessageHeader}|{m.MessagePriority}|{m.MessageText}");
        public void Update(FirmwareUpdateProgressChangedMessage m) => _lines.Enqueue($"firmware {m.DeviceId} {m.ExternalId} {m.Progress} {m.FirmwareVersion} {m.UpdateStatus}");
        /// <summary>
        /// Communication changes are ignored; only card completions from the EventHub are recorded.
        /// </summary>
        public void ProcessCommStatusChange(Guid deviceId, bool isAvailable) { }
        public void ProcessT2000CardUpdateComplete(Guid deviceId, bool success) => _lines.Enqueue($"card {deviceId} {success}");
        public void DeviceRegistrationChanged(Guid deviceId, string externalId, DeviceRegistrationStatus newStatus) => _lines.Enqueue($"registration {deviceId} {externalId} {newStatus}");
        /// <summary>
        /// Explicit implementations, since both listener interfaces declare the same Handle(string,
        /// string).
        /// </summary>
        void IT2000AddCardMessageListener.Handle(string externalId, string value) => _lines.Enqueue($"added {externalId} {value}");
        void IT2000RemoveCardMessageListener.Handle(string externalId, string value) => _lines.Enqueue($"removed {externalId} {value}");
    }
}
