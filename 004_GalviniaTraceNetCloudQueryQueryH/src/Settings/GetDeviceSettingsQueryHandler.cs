/*
 * Returns one device's DeviceSetting rows, each filter applying only when its parameter is
 * non-null. Dapper binds @deviceId, @settingName, @deviceIndex and @asOfDate by name from the
 * query object's members.
 */
using System.Collections.Generic;
using System.Linq;
using Dapper;
using Microsoft.Data.SqlClient;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Views;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Settings;

public class GetDeviceSettingsQueryHandler : IQueryHandler<GetDeviceSettingsQuery, IEnumerable<DeviceSettingView>>
{
    private readonly IConnectionStringProvider _connectionStringProvider;

    /// <summary>
    /// With no asOfDate only open rows (EndDate null) match; otherwise a row matches when StartDate
    /// &lt;= asOfDate &lt; EndDate, so a row ending exactly at asOfDate is excluded and one
    /// starting then is included.
    /// </summary>
    private const string SettingsQuery = @"
SELECT
    deviceSetting.CurrentValue,
    deviceSetting.RequestedValue,
    deviceSetting.SettingUnit,
    deviceSetting.DeviceIndex
FROM
	dbo.DeviceSetting deviceSetting
WHERE
    deviceSetting.DeviceId = @deviceId
	AND (@settingName IS NULL OR deviceSetting.SettingType = @settingName)
	AND (@deviceIndex IS NULL OR deviceSetting.DeviceIndex = @deviceIndex)
	AND (@asOfDate IS NULL AND deviceSetting.EndDate IS NULL
	     OR @asOfDate >= deviceSetting.StartDate AND (deviceSetting.EndDate IS NULL OR @asOfDate < deviceSetting.EndDate))";

    public GetDeviceSettingsQueryHandler(IConnectionStringProvider connectionStringProvider)
    {
        _connectionStringProvider = connectionStringProvider;
    }

    public IEnumerable<DeviceSettingView> Handle(GetDeviceSettingsQuery query)
    {
        using var connection = new SqlConnection(_connectionStringProvider.DecryptedGenesisServerConnectionString);
        // ToList builds the result while the connection is still open inside the using block.
        return connection.Query<DeviceSettingView>(SettingsQuery, query).ToList();
    }
}
