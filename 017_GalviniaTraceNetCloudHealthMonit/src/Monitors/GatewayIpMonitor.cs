/*
 * Checks that each active gateway's IP address appears among the message broker's open
 * connections. Gateway IPs are read from current IpAddress device settings. For each one, the
 * broker's connection list is fetched over HTTP with basic authentication, and the gateway is
 * recorded Okay if any connection's peer_host equals its IP, otherwise Critical. One static
 * HttpClient and one static set of already-logged error messages are shared by every instance.
 */
using System.Data.Common;
using System.Net.Http.Headers;
using System.Text;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Galvinia.Logging.Interface;
using Dapper;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Core.Enumerations.SystemAlerts;
using Galvinia.TraceNetCloud.Core.Extensions;

namespace Galvinia.TraceNetCloud.HealthMonitor.Monitors;

public class GatewayIpMonitor : HealthMonitorBase
{
    private readonly IConnectionStringProvider _connectionStringProvider;
    private readonly IGenesisServerSettingsProvider _genesisServerSettingsProvider;

    public class BrokerConnectionInfo
    {
        [JsonProperty("peer_host")] public string? ConnectionIp { get; set; }
    }

    private static readonly HttpClient client = new();
    private const string? Sql = @"
SELECT DISTINCT ds.CurrentValue
FROM DeviceSetting ds
	JOIN Device d ON d.DeviceId = ds.DeviceId AND d.EndDate IS NULL AND ds.EndDate IS NULL 
	 AND d.DeviceType IN ('Swordfish', 'Gateway') AND ds.SettingType = 'IpAddress'
";

    public GatewayIpMonitor(
        ILogHelper logHelper,
        IServiceScopeFactory serviceScopeFactory,
        IConnectionStringProvider connectionStringProvider,
        IGenesisServerSettingsProvider genesisServerSettingsProvider
    ) : base(logHelper, serviceScopeFactory)
    {
        _connectionStringProvider = connectionStringProvider;
        _genesisServerSettingsProvider = genesisServerSettingsProvider;
    }

    protected override async Task RunHealthCheckInternal()
    {
        try
        {
            await using var connection = new SqlConnection(_connectionStringProvider.DecryptedGenesisServerConnectionString);
            // The query removes duplicate IPs, so two gateways sharing an address are checked and
            // recorded only once.
            var gatewayIpsList = connection.Query<string>(Sql, new { connection.Database }).ToList();

            // Gateways are evaluated one after another. An exception from any of them is written
            // to the console and rethrown, which ends the run for the remaining IPs.
            foreach (var gatewayIp in gatewayIpsList)
            {
                await EvaluateGatewayConnectionToRabbit(gatewayIp);
            }
        }
        catch (Exception e)
        {
            Console.WriteLine(e);
            throw;
        }
    }

    private async Task EvaluateGatewayConnectionToRabbit(string gatewayIp)
    {
        var settings = _genesisServerSettingsProvider.GetAppSettings();
        var messageBrokerSettings = settings.MessageBrokerSettings;
        // Encoding authentication from the settings
        var authenticationBytes = Encoding.ASCII.GetBytes(
            $"{messageBrokerSettings.UserName.Decrypt()}:{messageBrokerSettings.Password.Decrypt()}");
        // The header is set on the shared client's default headers on every call, so each request
        // uses the credentials read from the current settings.
        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(
            "Basic", Convert.ToBase64String(authenticationBytes));
        const int portIncrement = 10000;

        // URI
        var protocol = $"http{(messageBrokerSettings.UseTls ? "s" : "")}";
        // The HTTP port is the broker port plus 10000; for example, a configured port of 5672
        // gives 15672.
        var port = portIncrement + messageBrokerSettings.Port;
        var uri = $"{protocol}://{messageBrokerSettings.HostName}:{port}/api/connections";

        var brokerConnections = await GetRabbitMQConnectionsAsync(uri);
        // A null list, which comes from a non-success response, leaves the match null, so the
        // gateway is recorded Critical.
        var hasRedisConnection = brokerConnections?.Find(x => x.ConnectionIp == gatewayIp);

        RecordAlertResult(gatewayIp, hasRedisConnection != null);
    }

    private void RecordAlertResult(string gatewayIp, bool isConnected)
    {
        RecordSystemAlertState($"Gateway {gatewayIp}", SystemAlertType.GatewayConnection,
            isConnected ? SystemAlertState.Okay : SystemAlertState.Critical, SystemAlertSeverity.Low);
    }

    private static readonly HashSet<string> LoggedErrors = [];

    private static Task<List<BrokerConnectionInfo>?> GetRabbitMQConnectionsAsync(string uri)
    {
        try
        {
            // Get data from the server
            List<BrokerConnectionInfo>? result = null;

            var httpResult = client.GetAsync(uri).Result;
            if (httpResult.IsSuccessStatusCode)
            {
                result = JsonConvert.DeserializeObject<List<BrokerConnectionInfo>>(httpResult.Content
                    .ReadAsStringAsync().Result);
            }

            return Task.FromResult(result?.Distinct().ToList());
        }
        catch (Exception e)
        {
            // Only the first occurrence of each exception message is printed and rethrown. Later
            // failures with the same message fall through to an empty list, which records the
            // gateway Critical.
            if (LoggedErrors.Add(e.Message))
            {
                Console.WriteLine(e);
                throw;
            }
        }

        return Task.FromResult(new List<BrokerConnectionInfo>());
    }
}
