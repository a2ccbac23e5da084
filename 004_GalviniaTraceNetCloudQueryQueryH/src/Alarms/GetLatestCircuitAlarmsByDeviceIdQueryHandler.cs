/*
 * Reads the live alarms for one circuit, skipping rows whose alarm type is 'None', and hands the
 * rows to CircuitAlarmHelper to build the nested dictionary that is returned. Each query opens its
 * own connection, which is disposed when Handle returns.
 */
using System.Collections.Concurrent;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Alarms.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Alarms.Models;
using Dapper;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using Galvinia.Logging;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Alarms;

public class GetLatestCircuitAlarmsByDeviceIdQueryHandler :
    IQueryHandler<GetLatestCircuitAlarmsByDeviceIdQuery,
        ConcurrentDictionary<string, ConcurrentDictionary<byte, Alarm>>>
{
    private readonly IConnectionStringProvider _connectionStringProvider;

    /// <summary>
    /// DeviceId is aliased to CircuitId, and CircuitType is the constant 'Circuit', so the columns
    /// map to AlarmDto by name. The inner join drops any alarm whose device has no row in the
    /// circuit-details view.
    /// </summary>
    private const string _sql = @"
SELECT AlarmType, AlarmState, DeviceIndex, EventDate, la.DeviceId AS CircuitId, 'Circuit' AS CircuitType, cd.ControllerType
FROM dbo.LiveAlarm la
    JOIN dbo.vwCircuitDetails cd ON cd.CircuitId = la.DeviceId
WHERE la.DeviceId = @circuitId AND la.AlarmType <> 'None'
";

    public GetLatestCircuitAlarmsByDeviceIdQueryHandler(IConnectionStringProvider connectionStringProvider)
    {
        _connectionStringProvider = connectionStringProvider;
    }

    public ConcurrentDictionary<string, ConcurrentDictionary<byte, Alarm>> Handle(
        GetLatestCircuitAlarmsByDeviceIdQuery query)
    {
        using var connection = new SqlConnection(_connectionStringProvider.DecryptedGenesisServerConnectionString);
        // Dapper's Query opens the closed connection itself and buffers rows by default, so the
        // helper receives fully read data before the connection is disposed.
        return Helpers.CircuitAlarmHelper.GetCircuitAlarmDictionary(
            connection.Query<Helpers.CircuitAlarmHelper.AlarmDto>(_sql, new { circuitId = query.DeviceId }));
    }
}
