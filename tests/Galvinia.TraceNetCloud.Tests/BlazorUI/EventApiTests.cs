using Galvinia.TraceNetCloud.BlazorUI;
using Galvinia.TraceNetCloud.BlazorUI.API;
using Galvinia.TraceNetCloud.BlazorUI.API.EventMessages;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces.Observers;
using Galvinia.TraceNetCloud.BlazorUI.Services.Global;
using Galvinia.TraceNetCloud.Command.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Galvinia.TraceNetCloud.Tests.BlazorUI;

/// <summary>
/// The v1/event API as the web program wires it (Program.AddServices): each endpoint hands its
/// message to the observers of its event hub or to its listeners.
/// </summary>
public sealed class EventApiTests : IDisposable
{
    private readonly RecordingListener _listener = new();
    private readonly ServiceProvider _provider;
    private readonly EventController _controller;

    public EventApiTests()
    {
        var services = new ServiceCollection();
        services.AddLogging();
        Program.AddServices(services);
        services.AddSingleton<IT2000AddCardMessageListener>(_listener);
        services.AddSingleton<IT2000RemoveCardMessageListener>(_listener);
        services.AddSingleton<IDeviceRegistrationListener>(_listener);
        _provider = services.BuildServiceProvider();
        _controller = ActivatorUtilities.CreateInstance<EventController>(_provider);
    }

    public static IEnumerable<object[]> HubEndpoints()
    {
        yield return Endpoint<AlarmEventHub, AlarmStateUpdatedMessage>((c, m) => c.TriggerNewAlarmStateEvent(m));
        yield return Endpoint<ReadingEventHub, NewReadingMessage>((c, m) => c.TriggerNewReadingEvent(m));
        yield return Endpoint<SettingEventHub, SettingChangeMessage>((c, m) => c.TriggerNewSettingChangeEvent(m));
        yield return Endpoint<OpenJoiningModeUpdatedEventHub, OpenJoiningModeUpdatedMessage>((c, m) => c.OpenJoiningModeChangedEvent(m));
        yield return Endpoint<AppMessageEventHub, AppMessage>((c, m) => c.TriggerAppMessageEvent(m));
        yield return Endpoint<BridgeCreatedEventHub, BridgeCreatedMessage>((c, m) => c.BridgeCreatedEvent(m));
        yield return Endpoint<DeviceRegistrationChangedEventHub, DeviceRegistrationChangedMessage>((c, m) => c.DeviceRegistrationChangedEvent(m));
        yield return Endpoint<FirmwareUpdateProgressChangedEventHub, FirmwareUpdateProgressChangedMessage>((c, m) => c.FirmwareUpdateProgressChangedEvent(m));
        yield return Endpoint<PanelChangedEventHub, PanelChangedMessage>((c, m) => c.PanelChangedEvent(m));
        yield return Endpoint<ControllerChangedEventHub, ControllerChangedMessage>((c, m) => c.ControllerChangedEvent(m));
        yield return Endpoint<ExceptionHandlerEventHub, GenericExceptionMessage>((c, m) => c.ExceptionArrivedEvent(m));
        yield return Endpoint<HealthStatEventHub, HealthStatChangedMessage>((c, m) => c.HealthStatEvent(m));
    }

    private static object[] Endpoint<THub, TMessage>(Func<EventController, TMessage, IActionResult> post)
        where THub : EventHubBase<TMessage> where TMessage : IEventMessage, new()
        => new object[] { typeof(TMessage).Name, new Func<IServiceProvider, EventController, bool>((provider, controller) =>
        {
            var observer = new RecordingObserver<TMessage>();
            provider.GetRequiredService<THub>().RegisterObserver(observer);
            var message = new TMessage();

            var result = post(controller, message);

            return result is OkResult && observer.Received.Single() is var received && ReferenceEquals(received, message);
        }) };

    [Theory]
    [MemberData(nameof(HubEndpoints))]
    public void Endpoint_hands_its_message_to_the_observers_of_its_hub(string messageType, Func<IServiceProvider, EventController, bool> postAndCheck)
    {
        Assert.True(postAndCheck(_provider, _controller), messageType);
    }

    [Fact]
    public void Comm_status_and_card_update_results_reach_the_device_communication_observers()
    {
        var observer = new RecordingCommObserver();
        _provider.GetRequiredService<EventHub>().RegisterDeviceCommObserver(observer);
        var deviceId = Guid.NewGuid();

        _controller.TriggerCommunicationStatusChangeEvent(new CommStatusChangeMessage { DeviceId = deviceId, IsAvailable = true });
        _controller.CardUpdateComplete(new CardChangeResults { ControllerDeviceId = deviceId, Success = false });

        Assert.Equal(new[] { $"comm {deviceId} True", $"card {deviceId} False" }, observer.Calls);
    }

    [Fact]
    public void Card_and_registration_messages_reach_their_listeners()
    {
        var deviceId = Guid.NewGuid();

        _controller.CardAddedEvent(new SimpleMessage { ExternalId = "AB12", Payload = "3" });
        _controller.CardRemovedEvent(new SimpleMessage { ExternalId = "AB12", Payload = "4" });
        _controller.DeviceRegistrationChangedEvent(new DeviceRegistrationChangedMessage { DeviceId = deviceId, ExternalId = "0012AB3401000000", NewStatus = DeviceRegistrationStatus.Registered });

        Assert.Equal(new[] { "card AB12 3", "card AB12 4", $"registration {deviceId} 0012AB3401000000 Registered" }, _listener.Calls);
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
        public void ProcessT2000CardUpdateComplete(Guid deviceId, bool success) => Calls.Add($"card {deviceId} {success}");
    }

    private sealed class RecordingListener : IT2000AddCardMessageListener, IT2000RemoveCardMessageListener, IDeviceRegistrationListener
    {
        public List<string> Calls { get; } = new();
        public void Handle(string messageExternalId, string readingValue) => Calls.Add($"card {messageExternalId} {readingValue}");
        public void DeviceRegistrationChanged(Guid deviceId, string externalId, DeviceRegistrationStatus newStatus) => Calls.Add($"registration {deviceId} {externalId} {newStatus}");
    }
}
