/*
 * Lists sensors of type RTD that are currently mapped directly to GenesisDuo controllers,
 * optionally limited to given controller ids, with one flat row per mapping.
 */
using Dapper;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Controllers.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Controllers.Queries;
using Microsoft.Data.SqlClient;
using System.Linq;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Controllers;

public class GetDuoRtdForMappingHandler : IQueryHandler<GetDuoRtdForMapping, DuoRtdView>
{
    private readonly IConnectionStringProvider _connectionStringProvider;

    public GetDuoRtdForMappingHandler(IConnectionStringProvider connectionStringProvider)
	{
        _connectionStringProvider = connectionStringProvider;
    }

    /// <summary>
    /// Here the mapping is joined to the controller itself, not to one of its circuits as in the
    /// DTM queries.
    /// </summary>
    private const string _mappingSql = @"select c.ControllerId DuoId, c.Name DuoName, s.SensorId, s.SensorName, s.SensorType, dsm.SensorIndex from Controller c
                                                inner join DeviceSensorMapping dsm on c.ControllerId = dsm.DeviceId and dsm.EndDate is null
                                                inner join Sensor s on dsm.SensorId = s.SensorId and s.SensorType = 'RTD'
                                                where c.ControllerType = 'GenesisDuo' ";

    public DuoRtdView Handle(GetDuoRtdForMapping query)
    {
        using var connection = new SqlConnection(_connectionStringProvider.DecryptedGenesisServerConnectionString);

        var sql = _mappingSql;
        // An empty Duos list returns every GenesisDuo. Otherwise Dapper expands the list for the
        // in filter, which is joined to the existing where clause with and.
        if (query.Duos.Any())
        {
            sql += " and c.ControllerId in @Duos";
        }

        var mappings = connection.Query<DuoRtdViewItem>(sql, query);

        return new DuoRtdView
        {
            DeviceMappings = mappings.ToList()
        };
    }
}
