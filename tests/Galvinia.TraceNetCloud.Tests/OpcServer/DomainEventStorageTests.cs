/*
 * Pushes broker-shaped domain-event messages through the OPC server's registered converter and
 * GalviniaMessageProcessor and checks what the repositories wrote to SQLite. Each Receive opens
 * its own scope, turns a topic and JSON payload into a message and processes it. The asserts then
 * read through a fresh context on the shared connection. Readings, circuit settings and alarm
 * states each land in a current table and a history table. A payload that is not the event throws
 * out of processing and leaves the tables empty.
 */
using Galvinia.Logging.IoC;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Readings;
using Galvinia.TraceNetCloud.OpcServer.Data.EF.IoC;
using Galvinia.TraceNetCloud.OpcServer.Data.EF.UnitOfWork.Definitions;
using Galvinia.TraceNetCloud.OpcServer.IoC;
using Galvinia.TraceNetCloud.Tests.OpcData;
using Galvinia.Util.Interfaces;
using Galvinia.Util.Interfaces.Processors;
using Galvinia.Util.RabbitMQ;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Xunit;

namespace Galvinia.TraceNetCloud.Tests.OpcServer;

/// <summary>
/// Domain-event messages from the broker through the OPC server's converter, GalviniaMessageProcessor,
/// dispatcher and subscribers as its initializer wires them, stored by the OPC repositories on
/// OpcContext over in-memory SQLite instead of SQL Server.
/// </summary>
public sealed class DomainEventStorageTests : IDisposable
{
    private static readonly Guid DeviceId = Guid.NewGuid();
    private static readonly DateTimeOffset At = new(2024, 3, 1, 10, 0, 0, TimeSpan.Zero);

    /// <summary>
    /// xUnit creates a new instance per test, so every test starts on an empty database.
    /// </summary>
    private readonly SqliteOpcDatabase _database = new();
    private readonly ServiceProvider _services;

    public DomainEventStorageTests()
    {
        var services = new ServiceCollection();
        services.AddLogHelper();
        services.AddOpcEfRepositories();
        // AddMessageProcessors supplies the converter, processor, dispatcher and subscribers that
        // Receive resolves.
        services.AddMessageProcessors();
        // Registered last, so this SQLite factory is the one resolved for IOpcContextFactory.
        services.AddScoped<IOpcContextFactory>(_ => _database.ContextFactory);
        _services = services.BuildServiceProvider();
    }

    [Fact]
    public void A_reading_event_is_stored_as_current_and_in_history()
    {
        Receive("ReadingReceivedEvent", new
        {
            DeviceId, SiteName = "Site", LocationName = "Area 1", CircuitName = "HT-101",
            ReadingType = EmbryxReadingType.Temperature, DisplayReadingValue = 21.5, DisplayReadingUnit = "°C",
            OriginalEventTimestamp = At,
        });

        using var context = _database.NewContext();
        var current = Assert.Single(context.CurrentReadings);
        Assert.Equal(DeviceId, current.DeviceId);
        // Reading tags drop the space in "Area 1"; the setting tag in the next test keeps it.
        Assert.Equal("Site.Area1.HT-101.Temperature", current.TagName);
        Assert.Equal(21.5, current.Value);
        Assert.Equal("Site.Area1.HT-101.Temperature", Assert.Single(context.ReadingHistorian).TagName);
    }

    [Fact]
    public void A_circuit_setting_changed_event_is_stored_as_current_and_in_history()
    {
        Receive("CircuitSettingChangedEvent", new
        {
            DeviceId, SiteName = "Site", LocationName = "Area 1", CircuitName = "HT-101",
            SettingTypeId = 5, SettingTypeName = "MaintainTemperature", Value = "10", Units = Unit.Celsius,
            OriginalEventTimestamp = At,
        });

        using var context = _database.NewContext();
        var current = Assert.Single(context.CurrentSettings);
        // Setting tags keep the location as "Area 1", with its space, and end with the setting
        // type name rather than an id.
        Assert.Equal("Site.Area 1.HT-101.MaintainTemperature", current.TagName);
        Assert.Equal("10", current.Value);
        // Unit.Celsius is stored as the symbol "°C".
        Assert.Equal("°C", current.Units);
        Assert.Equal("10", Assert.Single(context.SettingHistorian).Value);
    }

    [Fact]
    public void An_alarm_state_event_is_stored_as_current_and_in_history()
    {
        Receive("AlarmStateUpdatedEvent", new
        {
            DeviceId, SiteName = "Site", LocationName = "Area 1", CircuitName = "HT-101",
            AlarmType = EmbryxAlarmType.TemperatureLow, AlarmState = EmbryxAlarmState.Active,
            OriginalEventTimestamp = At,
        });

        using var context = _database.NewContext();
        var current = Assert.Single(context.CurrentAlarmEvents);
        // The alarm's source is the circuit name, and TemperatureLow is stored as the condition
        // "UnderTemperature" with Active true.
        Assert.Equal("HT-101", current.Source);
        Assert.True(current.Active);
        Assert.Equal("UnderTemperature", current.Condition);
        Assert.Single(context.AlarmEventHistorian);
    }

    [Fact]
    public void A_payload_that_is_not_the_event_fails_the_message_and_stores_nothing()
    {
        // The exception reaches the receiver, which nacks the message.
        Assert.ThrowsAny<JsonException>(() => Receive("ReadingReceivedEvent", "not an event"));

        // The failed message leaves both reading tables empty, checked through a fresh context.
        using var context = _database.NewContext();
        Assert.Empty(context.ReadingHistorian);
        Assert.Empty(context.CurrentReadings);
    }

    private void Receive(string eventName, object payload)
    {
        using var scope = _services.CreateScope();
        var message = scope.ServiceProvider.GetRequiredService<IMessageConverter>().FromRabbitMqMessage(new RabbitMqMessage
        {
            Topic = $"GenesisServer.v1.DomainEvent.{eventName}",
            Data = payload as string ?? JsonConvert.SerializeObject(payload),
        });
        // The converter and the processor come from the same scope, so the work for one message
        // shares that scope's services.
        scope.ServiceProvider.GetRequiredService<IGalviniaMessageProcessor>().ProcessMessage(message);
    }

    public void Dispose()
    {
        // The provider is disposed before the database, so its contexts close before the in-memory
        // database goes with the connection.
        _services.Dispose();
        _database.Dispose();
    }
}
