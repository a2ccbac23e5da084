/*
 * Checks whether active bridge and duo devices each run a single firmware version. Each device
 * type gets its own query for distinct versions, and the number of results sets the alert state
 * recorded through the base class.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.DependencyInjection;
using Galvinia.Logging.Interface;
using Dapper;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Core.Enumerations.SystemAlerts;

namespace Galvinia.TraceNetCloud.HealthMonitor.Monitors;

public class FirmwareSyncMonitor(
    ILogHelper logHelper,
    IServiceScopeFactory serviceScopeFactory,
    IConnectionStringProvider connectionStringProvider
) : HealthMonitorBase(logHelper, serviceScopeFactory)
{
    private const string AssociatedItem = "FirmwareVersionMonitor";
    private readonly IConnectionStringProvider _connectionStringProvider = connectionStringProvider;

    /// <summary>
    /// Selects the distinct firmware versions of devices with no end date whose hex ExternalId,
    /// converted to a bigint and masked, equals the given constant. The Duo query differs only in
    /// that constant.
    /// </summary>
    private const string Sql_Bridges = @"
SELECT DISTINCT nd.FirmwareVersion
FROM dbo.NetworkDevice nd JOIN dbo.Device d ON d.DeviceId = nd.NetworkDeviceId AND EndDate IS NULL
WHERE CONVERT(BIGINT, CONVERT(VARBINARY(8), '0x' + d.ExternalId, 1)) & 0x7F800000FFFFFFFF = 0x0080000000000000
";

    private const string Sql_Duos = @"
SELECT DISTINCT nd.FirmwareVersion
FROM dbo.NetworkDevice nd JOIN dbo.Device d ON d.DeviceId = nd.NetworkDeviceId AND EndDate IS NULL
WHERE CONVERT(BIGINT, CONVERT(VARBINARY(8), '0x' + d.ExternalId, 1)) & 0x7F800000FFFFFFFF = 0x0180000000000000
";

    protected override async Task RunHealthCheckInternal()
    {
        await RunHealthCheckInternal(Sql_Bridges, "Bridge");
        await RunHealthCheckInternal(Sql_Duos, "Duo");
    }

    private async Task RunHealthCheckInternal(string sql, string bridgeType)
    {
        // Any failure while connecting, querying or evaluating is discarded, so that device type
        // records no alert state on this run and the other type is still checked.
        try
        {
            await using var connection = new SqlConnection(_connectionStringProvider.DecryptedGenesisServerConnectionString);
            var bridgeVersions = await connection.QueryAsync<string>(sql);
            EvaluateDeviceFirmwareVersions(bridgeVersions, bridgeType);
        }
        catch
        {
            // SWALLOW EXCEPTION
        }
    }

    private void EvaluateDeviceFirmwareVersions(IEnumerable<string> bridgeVersions, string deviceType)
    {
        // Two or more distinct versions give Critical, for example {"1.2","1.3"}; one version or
        // no rows gives Okay.
        var state = bridgeVersions.Count() > 1 ? SystemAlertState.Critical : SystemAlertState.Okay;
        RecordSystemAlertState($"{AssociatedItem} ({deviceType})", SystemAlertType.FirmwareVersion, state, SystemAlertSeverity.Medium);
    }
}
