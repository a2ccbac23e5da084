/*
 * Runs health monitors, resolved from the monitors' own registrations, against a local RabbitMQ
 * broker, and queues every AddSystemAlertStateCommand they issue instead of writing it to the
 * database. Each test instance opens a connection and channel in its constructor and deletes its
 * uniquely named queue on dispose, so tests never share a backlog. Services builds a fresh
 * provider per call with fixed settings that point the receiver's queue at the test queue. Fill
 * and WaitForReadyCountAsync publish a known backlog and wait until the management API reports it
 * before a monitor runs.
 */
using System.Collections.Concurrent;
using System.Net.Http.Headers;
using System.Reflection;
using System.Text;
using Galvinia.Logging.IoC;
using Galvinia.TraceNetCloud.Command.CommandHandlers.SystemAlerts.Commands;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Core.Configuration.Settings;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Core.Enumerations.SystemAlerts;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.Core.IoC;
using Galvinia.TraceNetCloud.HealthMonitor.Definitions;
using Galvinia.TraceNetCloud.HealthMonitor.Ioc;
using Galvinia.TraceNetCloud.HealthMonitor.Monitors;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using RabbitMQ.Client;
using Xunit;

namespace Galvinia.TraceNetCloud.Tests.HealthMonitor;

/// <summary>
/// The monitors as the health monitor's initializer wires them, against the RabbitMQ broker on
/// localhost:5672 (guest/guest) with its management plugin on 15672. The alert states are recorded
/// by a stand-in for the AddSystemAlertStateCommand handler, which writes to SQL Server.
/// </summary>
public sealed class HealthMonitorTests : IDisposable
{
    /// <summary>
    /// xUnit creates a new instance for each test, and the GUID suffix gives each instance its own
    /// queue, so no test sees another's messages.
    /// </summary>
    private readonly string _queue = "hm-test-" + Guid.NewGuid().ToString("N");
    private readonly ConnectionFactory _factory = new() { HostName = "localhost", Port = 5672, UserName = "guest", Password = "guest" };
    private readonly IConnection _connection;
    private readonly IModel _channel;
    /// <summary>
    /// Holds the monitors' alert commands in the order they were issued; tests check their count,
    /// fields and order.
    /// </summary>
    private readonly ConcurrentQueue<AddSystemAlertStateCommand> _recorded = new();

    public HealthMonitorTests()
    {
        _connection = _factory.CreateConnection();
        _channel = _connection.CreateModel();
    }

    public void Dispose()
    {
        // The queue is deleted through the channel, so this must run before the channel and
        // connection are disposed.
        _channel.QueueDelete(_queue);
        _channel.Dispose();
        _connection.Dispose();
    }

    /// <summary>The repository stores the state's name; the web UI lists the rows stored as 'Active'.</summary>
    [Theory]
    [InlineData(5672, "Inactive")]
    [InlineData(5999, "Active")]
    public async Task The_broker_monitor_records_a_failed_connection_in_the_state_the_web_UI_lists(int brokerPort, string storedState)
    {
        // Port 5672 reaches the broker, so the monitor records Inactive; nothing listens on 5999,
        // the connection fails and it records Active.
        await Monitor<BrokerHealthMonitor>(Services(brokerPort)).RunHealthCheck();

        var alert = Assert.Single(_recorded);
        Assert.Equal("RabbitMQ", alert.AssociatedItem);
        Assert.Equal(SystemAlertType.RabbitMQConnectivity, alert.SystemAlertType);
        Assert.Equal(storedState, alert.SystemAlertState.ToString());
        Assert.Equal(SystemAlertSeverity.High, alert.SystemAlertSeverity);
    }

    /// <summary>With warning 500 MB and critical 100 MB; the check's query needs SQL Server, so its row is handed in.</summary>
    [Theory]
    [InlineData(80, SystemAlertState.Active, SystemAlertSeverity.High)]
    [InlineData(300, SystemAlertState.Active, SystemAlertSeverity.Medium)]
    [InlineData(600, SystemAlertState.Inactive, SystemAlertSeverity.None)]
    public void The_disk_space_monitor_raises_the_alert_below_the_warning_level(double freeSpaceMB, SystemAlertState state, SystemAlertSeverity severity)
    {
        // With warning 500 MB and critical 100 MB: 80 MB is below critical, giving Active and
        // High; 300 MB lies between them, giving Active and Medium; 600 MB is above warning,
        // giving Inactive and None.
        var monitor = Monitor<DatabaseDiskSpaceHealthMonitor>(Services(5672));
        var row = new DatabaseDiskSpaceHealthMonitor.DbDriveInfo { DatabaseName = "GenesisServer", FreeSpaceMB = freeSpaceMB };
        // RecordDiskSpaceAlert is private, so it is reached by reflection with a hand-built row;
        // renaming it or changing its parameters breaks this lookup only at run time.
        typeof(DatabaseDiskSpaceHealthMonitor).GetMethod("RecordDiskSpaceAlert", BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(monitor, [row]);

        var alert = Assert.Single(_recorded);
        Assert.Equal(SystemAlertType.SqlDriveSpaceAvailabilityLow, alert.SystemAlertType);
        Assert.Equal((state, severity), (alert.SystemAlertState, alert.SystemAlertSeverity));
    }

    [Fact]
    public async Task The_queue_monitor_flags_a_configured_queue_with_a_backlog()
    {
        Fill(3);
        // The wait ensures the broker's statistics already show three ready messages when the
        // monitor checks the queue.
        await WaitForReadyCountAsync(3);

        await Monitor<BrokerQueueHealthMonitor>(Services(5672)).RunHealthCheck();

        var alert = Assert.Single(_recorded);
        // The expected text repeats 'Queue' and ends with the test queue's name, so it must match
        // the monitor's wording exactly.
        Assert.Equal($"Queue Queue Backed Up: {_queue}", alert.AssociatedItem);
        Assert.Equal(SystemAlertType.BackedUpMessageBroker, alert.SystemAlertType);
        Assert.Equal(SystemAlertState.Active, alert.SystemAlertState);
        Assert.Equal(SystemAlertSeverity.High, alert.SystemAlertSeverity);
    }

    [Fact]
    public async Task The_queue_monitor_rates_a_backlog_that_shrank_since_its_last_run_Medium()
    {
        Fill(3);
        await WaitForReadyCountAsync(3);
        // One monitor instance runs twice, so what it keeps from the first run lets it see the
        // backlog shrink from 3 to 1 and rate the second alert Medium.
        var monitor = Monitor<BrokerQueueHealthMonitor>(Services(5672));
        await monitor.RunHealthCheck();

        // Each auto-acknowledged get removes one message; two of them leave one ready message,
        // which the wait below confirms.
        _channel.BasicGet(_queue, autoAck: true);
        _channel.BasicGet(_queue, autoAck: true);
        await WaitForReadyCountAsync(1);
        await monitor.RunHealthCheck();

        // High then Medium is the order in which the two runs enqueued their commands.
        Assert.Equal(new[] { SystemAlertSeverity.High, SystemAlertSeverity.Medium }, _recorded.Select(a => a.SystemAlertSeverity));
    }

    private IServiceProvider Services(int brokerPort)
    {
        // Broker credentials and connection strings go through Encrypt, matching how the program
        // stores them; Connect Timeout=1 makes a missing SQL Server fail after one second instead
        // of the client's longer default.
        var appSettings = JObject.FromObject(new
        {
            MessageBrokerSettings = new MessageBrokerSettings
            {
                HostName = "localhost",
                Port = brokerPort,
                UserName = "guest".Encrypt()!,
                Password = "guest".Encrypt()!,
                NetworkRecoveryIntervalSeconds = 5,
                HeartbeatIntervalSeconds = 30,
                CertPath = "",
                CertPassphrase = "",
            },
            ConnectionStrings = new GenesisServerConnectionStrings
            {
                DefaultConnection = "Server=localhost;Database=GenesisServer;Connect Timeout=1".Encrypt()!,
                TraceNetIdentityContextConnection = "Server=localhost;Database=Identity;Connect Timeout=1".Encrypt()!,
                OpcDataConnection = "Server=localhost;Database=OpcData;Connect Timeout=1".Encrypt()!,
            },
        }).ToObject<AppSettings>()!;
        var config = JObject.FromObject(new
        {
            ReadingReceiverSettings = new { QueueName = _queue, ExchangeName = "amq.topic", QueueTopicFilters = new[] { "#" } },
            HealthMonitorSettings = new
            {
                QueueName = _queue + "-monitor", QueueTopicFilters = Array.Empty<string>(), HealthMonitorRunIntervalMs = 60000,
                DatabaseDiskSpaceAlertThresholds = new { FreeSpaceMBWarning = 500, FreeSpaceMBCritical = 100 },
            },
        }).ToObject<Config>()!;

        var services = new ServiceCollection();
        services.AddHealthMonitorProcessors();
        services.AddLogHelper();
        services.AddCoreServices();
        // Registered after AddCoreServices, so resolving IGenesisServerSettingsProvider returns
        // this last registration with the objects built above.
        services.AddSingleton<IGenesisServerSettingsProvider>(new FixedSettings(appSettings, config));
        // Scoped, and the method returns a scope's provider, so every monitor resolved from it
        // gets a recorder feeding the same queue.
        services.AddScoped<ICommandHandler<AddSystemAlertStateCommand>>(_ => new Recorder(_recorded));
        return services.BuildServiceProvider().CreateScope().ServiceProvider;
    }

    /// <summary>
    /// Single throws when no monitor, or more than one, of type T is registered, so each monitor
    /// type must be registered exactly once.
    /// </summary>
    private static T Monitor<T>(IServiceProvider services) =>
        services.GetServices<IHealthMonitorService>().OfType<T>().Single();

    private void Fill(int count)
    {
        // The queue is declared non-durable and not auto-deleted, and Dispose removes it.
        // Publishing to the default exchange with the queue name as routing key puts each message
        // straight onto it.
        _channel.QueueDeclare(_queue, durable: false, exclusive: false, autoDelete: false);
        for (var i = 0; i < count; i++)
        {
            _channel.BasicPublish("", _queue, body: Encoding.UTF8.GetBytes("backlog"));
        }
    }

    /// <summary>The management API refreshes its queue statistics every few seconds.</summary>
    private async Task WaitForReadyCountAsync(int count)
    {
        using var client = new HttpClient();
        // The management API takes HTTP basic authentication with the broker's guest account.
        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.ASCII.GetBytes("guest:guest")));
        // Polls every half second for up to 30 seconds; %2F is the encoded default virtual host
        // '/'. A missing messages_ready field reads as null, which never equals the count, so the
        // loop keeps waiting.
        var deadline = DateTime.UtcNow.AddSeconds(30);
        while (DateTime.UtcNow < deadline)
        {
            var queue = JObject.Parse(await client.GetStringAsync($"http://localhost:15672/api/queues/%2F/{_queue}"));
            if (queue.Value<int?>("messages_ready") == count) return;
            await Task.Delay(500);
        }
        throw new TimeoutException($"The management API did not report {count} ready messages on {_queue}.");
    }

    private sealed class FixedSettings(IAppSettings appSettings, IConfig config) : IGenesisServerSettingsProvider
    {
        /// <summary>
        /// Returns the same objects on every call, so a monitor reading the settings twice sees the
        /// same values.
        /// </summary>
        public IAppSettings GetAppSettings() => appSettings;
        public IConfig GetConfigSettings() => config;
    }

    private sealed class Recorder(ConcurrentQueue<AddSystemAlertStateCommand> recorded) : ICommandHandler<AddSystemAlertStateCommand>
    {
        /// <summary>
        /// Only enqueues the command; nothing is stored, so tests read alerts back only from the
        /// shared queue.
        /// </summary>
        public void Handle(AddSystemAlertStateCommand command) => recorded.Enqueue(command);
    }
}
