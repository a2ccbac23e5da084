/*
 * Feeds device messages to the DeviceReceiver's message processor, which is registered by its
 * AddMessageProcessors on top of ReceiverServices.Create, and checks which commands, settings and
 * map updates each topic produces. The processor's dependencies are replaced by objects that keep
 * what they receive, or that answer queries from fixed data. Each test builds one message with
 * Message, passes it to ProcessMessage, and asserts on the recorded commands. xUnit creates a new
 * instance for each test, so every test starts with empty recorders. The DeviceReceiver assembly
 * is referenced through an extern alias, so its types are reached only through the
 * DeviceReceiver:: prefix.
 */
extern alias DeviceReceiver;

using System.Collections.Concurrent;
using DeviceReceiver::Galvinia.TraceNetCloud.DeviceReceiver.Definitions;
using DeviceReceiver::Galvinia.TraceNetCloud.DeviceReceiver.IoC;
using DeviceReceiver::Galvinia.TraceNetCloud.SettingReceiver.Caches;
using DeviceReceiver::Galvinia.TraceNetCloud.SettingReceiver.Definitions;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Circuits.Commands;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Controllers.Commands;
using Galvinia.TraceNetCloud.Command.CommandHandlers.NetworkDevices.Commands;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Sensors.Commands;
using Galvinia.TraceNetCloud.Command.Interfaces;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values;
using Galvinia.TraceNetCloud.Dalrevik.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.TraceNetCloud.Query.Caches.Interfaces;
using Galvinia.Util.Interfaces.Processors;
using Microsoft.Extensions.DependencyInjection;
using Galvinia.TraceNetCloud.Tests.Shared;
using Xunit;

namespace Galvinia.TraceNetCloud.Tests.DeviceReceiver;

/// <summary>
/// Device messages go through the DeviceReceiver's own processors, wired as its Program does; the
/// command handlers (SQL), the site-id provider and the cache queries are doubles.
/// </summary>
public class DeviceReceiverTests
{
    /// <summary>
    /// The tests expect installedDevice.3 on ControllerId to be reported as CircuitId. The two ids
    /// differ only in their last two characters, 00 and 03.
    /// </summary>
    private const string BridgeId = "0A1B2C3D00000000";
    private const string ControllerId = "0A1B2C3D12000100";
    private const string CircuitId = "0A1B2C3D12000103";
    /// <summary>
    /// CircuitDeviceIdCache returns this id for CircuitId, and the expected serial-number setting
    /// is keyed by it.
    /// </summary>
    private static readonly Guid CircuitDeviceId = Guid.NewGuid();
    /// <summary>
    /// A whole-millisecond timestamp survives the round trip through ToUnixTimeMilliseconds
    /// unchanged, so command dates can be compared exactly.
    /// </summary>
    private static readonly DateTimeOffset SentAt = DateTimeOffset.FromUnixTimeMilliseconds(1_700_000_000_000);

    private readonly Recorder<AddNewBonefishCommand> _newBridges = new();
    private readonly Recorder<AddNewSensorCommand> _newSensors = new();
    private readonly Recorder<UpdateControllerRegistrationStatusCommand> _controllerRegistrations = new();
    private readonly Recorder<UpdateCircuitRegistrationStatusCommand> _circuitRegistrations;
    /// <summary>
    /// This counts the circuit registration calls that should still throw. Tests set it before
    /// processing.
    /// </summary>
    private int _circuitRegistrationFailures;
    private readonly Recorder<UpdateSensorRegistrationStatusCommand> _sensorRegistrations = new();
    private readonly Recorder<UpdateControllerAvailabilityCommand> _availabilities = new();
    private readonly Recorder<AddCircuitSettingCommand> _circuitSettings = new();
    private readonly RecordingAccumulator _accumulator = new();
    private readonly RecordingT2000Mapper _t2000Mapper = new();
    private readonly IEmbryxMessageProcessor _processor;

    public DeviceReceiverTests()
    {
        // This must be built in the constructor, because a field initializer cannot reference the
        // instance field it reads. Post-decrement means a value of 1 throws on the first call (1 >
        // 0, then 0) and lets the second through (0 > 0 is false).
        _circuitRegistrations = new(_ => { if (_circuitRegistrationFailures-- > 0) throw new TimeoutException(); });
        var services = ReceiverServices.Create();
        services.AddMessageProcessors();
        services.AddSingleton<ICommandHandler<AddNewBonefishCommand>>(_newBridges);
        services.AddSingleton<ICommandHandler<AddNewSensorCommand>>(_newSensors);
        services.AddSingleton<ICommandHandler<UpdateControllerRegistrationStatusCommand>>(_controllerRegistrations);
        services.AddSingleton<ICommandHandler<UpdateCircuitRegistrationStatusCommand>>(_circuitRegistrations);
        services.AddSingleton<ICommandHandler<UpdateSensorRegistrationStatusCommand>>(_sensorRegistrations);
        services.AddSingleton<ICommandHandler<UpdateControllerAvailabilityCommand>>(_availabilities);
        services.AddSingleton<ISiteIdProvider>(new TestSiteIdProvider());
        services.AddSingleton<ICommandHandler<AddCircuitSettingCommand>>(_circuitSettings);
        // Every query returns an empty list and every statement does nothing, so anything read
        // through IQueryRunner finds no rows.
        services.AddSingleton<IQueryRunner>(new EmptyQueryRunner());
        services.AddSingleton<IIdentityGenerationService>(new NewGuidService());
        services.AddSingleton<IDeviceIdCache>(new CircuitDeviceIdCache());
        services.AddSingleton<IDeviceRegistrationCache>(new NotRegisteredCache());
        services.AddSingleton<ISettingAccumulator>(_accumulator);
        services.AddSingleton<IT2000Mapper>(_t2000Mapper);

        // The processor is resolved once, within a scope of a provider built for this test
        // instance.
        _processor = services.BuildServiceProvider().CreateScope().ServiceProvider
            .GetRequiredService<IEmbryxMessageProcessor>();
    }

    /// <summary>
    /// The $$ raw string makes single braces literal and {{value}} the placeholder, and the value
    /// is always quoted. For example, available gives { "meta": {}, "data": { "value": "available"
    /// } }, sent at SentAt.
    /// </summary>
    private static EmbryxMessage Message(string topic, string value) =>
        new(topic, $$"""{ "meta": {}, "data": { "value": "{{value}}" } }""", SentAt.ToUnixTimeMilliseconds());

    [Fact]
    public void A_heartbeat_from_an_unknown_bridge_adds_the_bridge()
    {
        _processor.ProcessMessage(Message($"testsite.devices.{BridgeId}.status.heartbeat", "available"));

        // The bridge is expected to be added from the topic's id alone, with a generated,
        // non-empty Guid.
        var command = Assert.Single(_newBridges.Commands);
        Assert.Equal(BridgeId, command.ExternalId);
        Assert.NotEqual(Guid.Empty, command.BonefishId);
        Assert.Empty(_newSensors.Commands);
    }

    [Fact]
    public void A_config_status_available_registers_the_controller()
    {
        _processor.ProcessMessage(Message($"testsite.devices.{ControllerId}.config.status", "available"));

        var command = Assert.Single(_controllerRegistrations.Commands);
        Assert.Equal(ControllerId, command.ExternalId);
        Assert.Equal(DeviceRegistrationStatus.Registered, command.NewStatus);
        Assert.Equal(SentAt, command.TransactionDate);
        Assert.Empty(_circuitRegistrations.Commands);
        Assert.Empty(_newBridges.Commands);
        // An available config status is expected to produce both a registration and an
        // availability update for the controller.
        var availability = Assert.Single(_availabilities.Commands);
        Assert.Equal(ControllerId, availability.ExternalId);
    }

    [Theory]
    [InlineData("\"comm_error\"")]
    [InlineData("3")]
    public void A_config_status_other_than_available_registers_nothing(string value)
    {
        // Unlike Message, this inserts the value without quotes, so one case sends the JSON string
        // "comm_error" and the other the number 3.
        _processor.ProcessMessage(new EmbryxMessage($"testsite.devices.{ControllerId}.config.status",
            $$"""{ "meta": {}, "data": { "value": {{value}} } }""", SentAt.ToUnixTimeMilliseconds()));

        Assert.Empty(_controllerRegistrations.Commands);
        // The availability update is still expected even though nothing is registered.
        Assert.Single(_availabilities.Commands);
    }

    [Fact]
    public void A_message_whose_routing_token_is_no_site_id_is_dropped()
    {
        // Both topics that pass when they start with testsite are sent here under othersite, and
        // neither is expected to produce any command.
        _processor.ProcessMessage(Message($"othersite.devices.{BridgeId}.status.heartbeat", "available"));
        _processor.ProcessMessage(Message($"othersite.devices.{ControllerId}.config.status", "available"));

        Assert.Empty(_newBridges.Commands);
        Assert.Empty(_controllerRegistrations.Commands);
        Assert.Empty(_availabilities.Commands);
    }

    [Fact]
    public void An_installed_device_info_registers_the_circuit_and_stores_its_card_serial()
    {
        _processor.ProcessMessage(Message($"testsite.devices.{ControllerId}.info.installedDevice.3", "12345"));

        var registration = Assert.Single(_circuitRegistrations.Commands);
        Assert.Equal(CircuitId, registration.ExternalId);
        Assert.Equal(DeviceRegistrationStatus.Registered, registration.NewStatus);
        var powerState = Assert.Single(_circuitSettings.Commands);
        // A newly registered circuit is expected to get a PowerState setting of Disabled, named by
        // its text.
        Assert.Equal((CircuitId, EmbryxCircuitSetting.PowerState, nameof(CircuitPowerStateSetting.Disabled)),
            (powerState.ExternalId, powerState.SettingType, (string)powerState.Value));
        // The serial setting is keyed by the circuit's device id, from CircuitDeviceIdCache,
        // rather than by its external id.
        Assert.Contains(new SettingDto(CircuitDeviceId, nameof(EmbryxCircuitSetting.SerialNumber), "12345", "", 0), _accumulator.Settings);
        Assert.Equal(1, _t2000Mapper.Updates);
    }

    [Fact]
    public void An_installed_device_info_whose_registration_fails_is_registered_by_the_next_echo()
    {
        _circuitRegistrationFailures = 1;
        var echo = Message($"testsite.devices.{ControllerId}.info.installedDevice.3", "12345");

        // The first call reaches a throwing registration handler. The test expects only one
        // command recorded after both calls, so the failed call must not count and the second must
        // get through.
        _processor.ProcessMessage(echo);
        _processor.ProcessMessage(echo);

        Assert.Single(_circuitRegistrations.Commands);
    }

    private sealed class RecordingAccumulator : ISettingAccumulator
    {
        /// <summary>
        /// A concurrent queue keeps the settings in the order they were added, even if AddSetting
        /// is called from more than one thread.
        /// </summary>
        public ConcurrentQueue<SettingDto> Settings { get; } = new();

        public void SetCancellationToken(CancellationToken cancellationToken) { }

        public void AddSetting(SettingDto setting) => Settings.Enqueue(setting);
    }

    private sealed class RecordingT2000Mapper : IT2000Mapper
    {
        public int Updates { get; private set; }

        /// <summary>
        /// Both mapping calls throw, so a message path that tries to map an address fails the test
        /// instead of passing quietly.
        /// </summary>
        public bool TryMapToCircuitNumber(DeviceAddress incomingDeviceAddress, out DeviceAddress circuitAddress) =>
            throw new NotSupportedException();

        public bool TryMapToMemorySlot(DeviceAddress outgoingDeviceAddress, out DeviceAddress memoryAddress) =>
            throw new NotSupportedException();

        /// <summary>
        /// Only the number of calls is kept. The installed-device test expects exactly one.
        /// </summary>
        public void UpdateMaps() => Updates++;
    }

    private sealed class CircuitDeviceIdCache : IDeviceIdCache
    {
        public IEnumerable<Guid> GetDeviceIds(string externalId) =>
            externalId == CircuitId ? new[] { CircuitDeviceId } : Array.Empty<Guid>();

        /// <summary>
        /// Any device id maps back to CircuitId.
        /// </summary>
        public string GetExternalId(Guid deviceId) => CircuitId;

        public void ForceRefresh() { }
    }

    private sealed class NotRegisteredCache : IDeviceRegistrationCache
    {
        private readonly ConcurrentDictionary<Guid, DeviceRegistrationStatus> _statuses = new();

        public void AddOrUpdateDeviceRegistration(Guid deviceId, DeviceRegistrationStatus registrationStatus) =>
            _statuses[deviceId] = registrationStatus;

        public bool TryGetDeviceRegistration(Guid deviceId, out DeviceRegistrationStatus registrationStatus)
        {
            // The lookup always succeeds, and a device counts as NotRegistered until
            // AddOrUpdateDeviceRegistration stores a status for it.
            registrationStatus = _statuses.GetValueOrDefault(deviceId, DeviceRegistrationStatus.NotRegistered);
            return true;
        }

        /// <summary>
        /// Removal always reports success and leaves the stored statuses unchanged.
        /// </summary>
        public bool TryRemoveDeviceRegistration(Guid deviceId) => true;

        public void ForceRefresh() { }
    }


    private sealed class EmptyQueryRunner : IQueryRunner
    {
        public void ExecuteQuery(string queryText, object param = null, string connectionString = null) { }

        public List<T> Query<T>(string queryText, object param = null, string connectionString = null) => new();
    }
}
