/*
 * Lists current device-to-sensor mappings for circuits whose controller has the requested type,
 * optionally limited to given controllers. Each row carries the controller, the mapped device with
 * its Name setting, and the sensor with its index. The rows are returned as they are, without
 * grouping.
 */
using Dapper;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Controllers.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Controllers.Queries;
using Microsoft.Data.SqlClient;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Controllers;

public class GetDeviceMappingQueryHandler : IQueryHandler<GetDeviceMappingQuery, DeviceMappingView>
{
    private readonly IConnectionStringProvider _connectionStringProvider;

    public GetDeviceMappingQueryHandler(IConnectionStringProvider connectionStringProvider)
	{
        _connectionStringProvider = connectionStringProvider;
    }

    /// <summary>
    /// ControllerType is matched against the query's DeviceType property, and isnull turns a
    /// missing name value into an empty string. Only rows whose mapping and device are current
    /// (EndDate null) are kept.
    /// </summary>
    private const string _mappingSql = @"select c.ControllerId ControllerId, c.Name ControllerName, c.ControllerType, dsm.DeviceId, isnull(ds.CurrentValue, '') DeviceName, d.DeviceType, dsm.SensorId, dsm.SensorIndex, s.SensorName, s.SensorType from DeviceSensorMapping dsm 
                                                inner join Device d on dsm.DeviceId = d.DeviceId and d.EndDate is null
                                                inner join Sensor s on dsm.SensorId = s.SensorId
                                                inner join Circuit ct on dsm.DeviceId = ct.CircuitId
                                                inner join Controller c on ct.ControllerId = c.ControllerId and c.ControllerType = @DeviceType
                                                left join DeviceSetting ds on dsm.DeviceId = ds.DeviceId and ds.EndDate is null
                                                where dsm.EndDate is null and ds.SettingType = 'Name'";

    public DeviceMappingView Handle(GetDeviceMappingQuery query)
    {
        using var connection = new SqlConnection(_connectionStringProvider.DecryptedGenesisServerConnectionString);

        var sql = _mappingSql;
        // Dapper expands the Controllers list into one parameter per id, so the in filter is added
        // only for a non-empty list. An empty list means all controllers of the type.
        if (query.Controllers.Any())
        {
            sql += " and c.ControllerId in @Controllers";
        }

        var mappings = connection.Query<DeviceMappingViewItem>(sql, query);

        return new DeviceMappingView
        {
            DeviceMappings = mappings.ToList()
        };
    }
}
