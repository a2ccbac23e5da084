using Galvinia.TraceNetCloud.Command.CommandHandlers.Notes.Commands;
using Galvinia.TraceNetCloud.Command.IoC;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Core.Configuration.Settings;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Core.Exceptions;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Dalrevik;
using Galvinia.TraceNetCloud.Data.EntityFramework.UnitOfWork.Definitions;
using Galvinia.TraceNetCloud.Domain.Events.Circuits;
using Galvinia.TraceNetCloud.Tests.Shared;
using Galvinia.Util.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Galvinia.TraceNetCloud.Tests.Command;

/// <summary>
/// Command handlers as the programs wire them (AddCoreServices .. AddQueryHandlers), on EFContext
/// over an in-memory SQLite database; the message broker is replaced by a submitter that keeps what
/// it is given. SQL Server is not on this machine: the caches that read it start empty.
/// </summary>
public sealed class CommandHandlerTests : IDisposable
{
    private readonly SqliteEfDatabase _database = new();
    private readonly RecordingSubmitter _submitter = new();
    private readonly ServiceProvider _services;

    public CommandHandlerTests()
    {
        var services = ProgramServices();
        services.AddScoped<IEfContextFactory>(_ => _database.NewFactory());
        services.AddSingleton<IEmbryxMessageSubmitter>(_submitter);
        _services = services.BuildServiceProvider();
    }

    [Fact]
    public void Adding_a_note_stores_it_and_broadcasts_its_domain_event_after_the_commit()
    {
        var deviceId = Guid.NewGuid();

        Handle(new AddNoteCommand(deviceId, "Heat trace checked"));

        using (var context = _database.NewContext())
        {
            var note = Assert.Single(context.Notes);
            Assert.Equal(deviceId, note.DeviceId);
            Assert.Equal("Heat trace checked", note.NoteText);
        }

        var message = Assert.Single(_submitter.Messages);
        Assert.Equal("GenesisServer.v1.DomainEvent.NoteCreatedEvent", message.Topic);
        var body = JObject.Parse(message.Payload);
        Assert.Equal(deviceId, body["DeviceId"]!.ToObject<Guid>());
        Assert.Equal("Heat trace checked", (string)body["NoteText"]!);
    }

    [Fact]
    public void A_failing_command_passes_its_exception_on_and_publishes_nothing()
    {
        var ex = Assert.Throws<TraceNetCloudException>(() => Handle(new UpdateNoteCommand(42, Guid.NewGuid(), "text")));

        Assert.Equal("Could not find the note to update", ex.Message);
        Assert.Empty(_submitter.Messages);
    }

    [Fact]
    public void The_container_builds_every_registered_command_and_query_handler()
    {
        var services = ProgramServices();
        var commandHandlers = typeof(CommandHandlerInitializer).Assembly.GetTypes()
            .Where(t => t is { IsClass: true, IsAbstract: false })
            .SelectMany(t => t.GetInterfaces())
            .Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(ICommandHandler<>))
            .ToList();
        Assert.NotEmpty(commandHandlers);
        Assert.All(commandHandlers, i => Assert.Contains(services, d => d.ServiceType == i));
        Assert.Contains(services, d => d.ServiceType.IsGenericType && d.ServiceType.GetGenericTypeDefinition() == typeof(IQueryHandler<,>));

        // ValidateOnBuild works out the constructor chain of every registration, the handlers'
        // included, without running it (the caches would read SQL Server), so a dependency that
        // nothing registers fails the build.
        using var provider = services.BuildServiceProvider(new ServiceProviderOptions { ValidateOnBuild = true, ValidateScopes = true });
    }

    [Fact]
    public void A_circuit_external_id_change_is_handled_by_one_pre_commit_subscriber()
    {
        using var scope = _services.CreateScope();
        Assert.Single(scope.ServiceProvider.GetServices<IPreCommitDomainEventSubscriber>(),
            s => s.SupportedEventTypes.Contains(typeof(CircuitExternalIdChangedEvent)));
    }

    /// <summary>
    /// The registrations a receiver program makes, with the settings it would read from its files.
    /// </summary>
    private static ServiceCollection ProgramServices()
    {
        var services = new ServiceCollection();
        services.AddSingleton<IGenesisServerSettingsProvider, TestSettingsProvider>();
        services.AddSingleton<IApplicationSettingsProvider, TestApplicationSettingsProvider>();
        services.AddSingleton<IUserProvider, EmbryxUserProvider>();
        services.AddLibraryServices();
        return services;
    }

    private void Handle<T>(T command) where T : ICommand
    {
        using var scope = _services.CreateScope();
        scope.ServiceProvider.GetRequiredService<ICommandHandler<T>>().Handle(command);
    }

    public void Dispose()
    {
        _services.Dispose();
        _database.Dispose();
    }

    /// <summary>
    /// The settings the handlers read; SQL Server is not on this machine, so its connection string
    /// fails fast.
    /// </summary>
    private sealed class TestSettingsProvider : IGenesisServerSettingsProvider
    {
        private readonly AppSettings _appSettings = new();
        private readonly Config _config = new();

        public TestSettingsProvider()
        {
            var connectionString = "Server=localhost;Database=GenesisServer;Connect Timeout=1;TrustServerCertificate=True".Encrypt();
            JsonConvert.PopulateObject(JsonConvert.SerializeObject(new
            {
                RestUrl = "http://localhost:9",
                DeviceIdCacheExpirationMinutes = 60,
                MessageBrokerSettings = new { HostName = "localhost", Port = 5672, UserName = "guest".Encrypt(), Password = "guest".Encrypt(), CertPassphrase = "" },
                ConnectionStrings = new { DefaultConnection = connectionString, TraceNetIdentityContextConnection = connectionString, OpcDataConnection = connectionString }
            }), _appSettings);
            JsonConvert.PopulateObject("""{ "BlazorUISettings": { "Timers": { } }, "MessageReceiverSettings": { "QueueName": "MessageReceiver" } }""", _config);
        }

        public IAppSettings GetAppSettings() => _appSettings;

        public IConfig GetConfigSettings() => _config;
    }

    private sealed class TestApplicationSettingsProvider(IGenesisServerSettingsProvider settings) : IApplicationSettingsProvider
    {
        public IReceiverServiceSettings ReceiverServiceSettings { get; } = settings.GetConfigSettings().MessageReceiverSettings;
    }
}
