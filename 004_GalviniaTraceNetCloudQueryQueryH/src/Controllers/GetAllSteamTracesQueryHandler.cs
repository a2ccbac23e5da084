/*
 * Loads the circuits of controllers typed SteamController, called steam traces, with their
 * controllers, and attaches any RTD sensors they share with DTM circuits as an RTD-to-DTM map. The
 * SQL returns one flat row per trace and RTD, or one row with a null RTD for an unmapped trace.
 * Handle folds those rows into one view item per trace. An empty SteamTraces list returns all
 * traces, and a non-empty one restricts the result to those ids.
 */
using Dapper;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Controllers.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Controllers.Queries;
using Microsoft.Data.SqlClient;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Controllers;

public class GetAllSteamTracesQueryHandler : IQueryHandler<GetAllSteamTracesQuery, SteamTraceView>
{
    private readonly IConnectionStringProvider _connectionStringProvider;

    public GetAllSteamTracesQueryHandler(IConnectionStringProvider connectionStringProvider)
	{
        _connectionStringProvider = connectionStringProvider;
    }

    /// <summary>
    /// steamTrace lists circuits of steam controllers whose device rows are current (EndDate null).
    /// dtmRtds lists RTD sensors currently mapped to circuits of DTM controllers. deviceMapped
    /// finds the devices that currently map those same RTDs. The final left join keeps traces with
    /// no such RTD, with null DtmId and RtdId.
    /// </summary>
    private const string _sql = @"with steamTrace as(
                        select ct.CircuitId SteamTraceId, ct.CircuitName SteamTraceName, ctd.ExternalId SteamTraceExternalId, 
	                        c.ControllerId SteamTraceControllerId, c.Name SteamTraceControllerName, cd.ExternalId SteamTraceControllerExternalId
                        from Controller c
                        inner join Device cd on c.ControllerId = cd.DeviceId and cd.EndDate is null
                        inner join Circuit ct on c.ControllerId = ct.ControllerId
                        inner join Device ctd on ct.CircuitId = ctd.DeviceId and ctd.EndDate is null
                        where c.ControllerType = 'SteamController'
                        ),
                        dtmRtds as(
                        select s.SensorId RtdId, c.ControllerId DtmId from Controller c
                        inner join Device d on c.ControllerId = d.DeviceId and d.EndDate is null
                        inner join Circuit ct on c.ControllerId = ct.ControllerId
                        inner join DeviceSensorMapping dsm on ct.CircuitId = dsm.DeviceId and dsm.EndDate is null
                        inner join Sensor s on dsm.SensorId = s.SensorId and s.SensorType = 'RTD'
                        where c.ControllerType = 'DTM'
                        ),
                        deviceMapped as(
                        select dsm.DeviceId, dr.* from DeviceSensorMapping dsm 
                        inner join dtmRtds dr on dsm.SensorId = dr.RtdId AND dsm.EndDate is null
                        )
                        select st.*, dm.DtmId, dm.RtdId from steamTrace st
                        left join deviceMapped dm on st.SteamTraceId = dm.DeviceId";

    public SteamTraceView Handle(GetAllSteamTracesQuery query)
    {
        using var connection = new SqlConnection(_connectionStringProvider.DecryptedGenesisServerConnectionString);

        var sql = _sql;
        // Dapper expands a list parameter after in into one parameter per element, so the filter
        // is appended only for a non-empty list, and an empty list leaves all traces in.
        if (query.SteamTraces.Any())
        {
            sql += " where st.SteamTraceId in @SteamTraces";
        }

        var dataItems = connection.Query<SteamTraceDataItem>(sql, query);

        // Groups rows by SteamTraceId: for example, rows (T1,R1,D1), (T1,R2,D1) and (T2,null,null)
        // become T1 with two mappings and T2 with an empty map.
        var steamTraces = new Dictionary<Guid, SteamTraceViewItem>();
        foreach (var item in dataItems)
        {
            if (!steamTraces.ContainsKey(item.SteamTraceId))
            {
                var data = new SteamTraceViewItem
                {
                    SteamTraceId = item.SteamTraceId,
                    SteamTraceName = item.SteamTraceName,
                    SteamTraceExternalId = item.SteamTraceExternalId,
                    SteamTraceControllerId = item.SteamTraceControllerId,
                    SteamTraceControllerName = item.SteamTraceControllerName,
                    SteamTraceControllerExternalId = item.SteamTraceControllerExternalId,
                    ExistingRtdDtmMapping = new Dictionary<Guid, Guid>()
                };

                // A null RtdId comes from the left join finding no match, and DtmId is set
                // whenever RtdId is, because both come from the same dtmRtds row.
                if (item.RtdId.HasValue)
                {
                    data.ExistingRtdDtmMapping.Add(item.RtdId.Value, item.DtmId.Value);
                }
                
                steamTraces.Add(item.SteamTraceId, data);
            }
            else
            {
                // Trace fields are taken from the first row only, and later rows for the same
                // trace only add mappings.
                var existingData = steamTraces[item.SteamTraceId];
                if (item.RtdId.HasValue)
                {
                    existingData.ExistingRtdDtmMapping.Add(item.RtdId.Value, item.DtmId.Value);
                }
            }
        }

        return new SteamTraceView { SteamTraces = steamTraces.Values.ToList() };
    }
}
