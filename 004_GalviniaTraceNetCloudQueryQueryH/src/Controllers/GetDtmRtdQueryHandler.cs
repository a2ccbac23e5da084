/*
 * Lists the sensors currently mapped to circuits of DTM controllers, with each DTM's name and
 * external id, either for every DTM or for one. The rows come back flat, with one row per sensor
 * mapping.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Controllers.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Controllers.Queries;
using Dapper;
using Galvinia.TraceNetCloud.Core.Database;
using Microsoft.Data.SqlClient;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Controllers;

public class GetDtmRtdQueryHandler : IQueryHandler<GetDtmRtdQuery, DtmToRtdDetailView>
{
    private readonly IConnectionStringProvider _connectionStringProvider;

    public GetDtmRtdQueryHandler(IConnectionStringProvider connectionStringProvider)
	{
        _connectionStringProvider = connectionStringProvider;
    }

    /// <summary>
    /// The DTM's device row and the mapping must both be current (EndDate null). Unlike the steam
    /// trace query, this one returns sensors of any type, not only RTDs.
    /// </summary>
    private const string _dtmQuery = @"select c.ControllerId DtmId, c.Name DtmName, c.ControllerType, d.ExternalId DtmExternalId, s.SensorId RtdId, s.SensorName RtdName, s.SensorType, dsm.SensorIndex from Controller c
                                            inner join Device d on c.ControllerId = d.DeviceId and d.EndDate is null
                                            inner join Circuit ct on c.ControllerId = ct.ControllerId
                                            inner join DeviceSensorMapping dsm on ct.CircuitId = dsm.DeviceId and dsm.EndDate is null
                                            inner join Sensor s on dsm.SensorId = s.SensorId
                                            where c.ControllerType = 'DTM'";

    private const string _dtmQueryCondition = " and c.ControllerId = @DtmId";

    public DtmToRtdDetailView Handle(GetDtmRtdQuery query)
    {
        using var connection = new SqlConnection(_connectionStringProvider.DecryptedGenesisServerConnectionString);

        var sql = _dtmQuery;
        // When DtmId is null the condition is left off and every DTM is listed. When it has a
        // value, Dapper binds it from the query's DtmId property.
        if (query.DtmId.HasValue)
            sql += _dtmQueryCondition;

        var detailItems = connection.Query<DtmToRtdDetailViewItem>(sql, query);

        return new DtmToRtdDetailView
        {
            DtmRtds = detailItems.ToList()
        };
    }
}
