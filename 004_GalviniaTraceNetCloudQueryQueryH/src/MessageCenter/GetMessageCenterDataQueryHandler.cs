/*
 * Builds the message center summary. One SQL query counts live alarms per location and
 * notification bucket, and Dapper maps each row to a MessageCenterDataView. The rows are grouped
 * by bucket name and loaded into the three menu items of a fresh MessageCenterView. A bucket with
 * no rows yields an empty group, so that menu item reports zero counts.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using System.Linq;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Query.QueryHandlers.MessageCenter.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.MessageCenter.Views;
using Galvinia.TraceNetCloud.Query.Enumerations;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.MessageCenter;

public class GetMessageCenterDataQueryHandler(IConnectionStringProvider connectionStringProvider) 
    : IQueryHandler<GetMessageCenterDataQuery, MessageCenterView>
{
    private readonly IConnectionStringProvider _connectionStringProvider = connectionStringProvider;

    private const string _sql = @"
SELECT
	ISNULL(loc.LocationId, '00000000-0000-0000-0000-000000000000') LocationId
	,ISNULL(loc.Name, '[Unassigned]') LocationName
	,CASE
		WHEN la.AlarmState IN ('Active', 'Acknowledging', 'Clearing') THEN 'ActiveAlarm'
        WHEN la.AlarmState = 'Acknowledged' THEN 'AcknowledgedAlarm'
        ELSE 'Other'
	 END AS NotificationType
	, COUNT(*) TotalNotificationCount
	, SUM(CASE WHEN la.LastUpdatedDate > @lastRead THEN 1 ELSE 0 END) AS NewNotificationCount
	, MAX(la.LastUpdatedDate) AS LastNotificationOccurredAt
FROM dbo.LiveAlarm la
	JOIN dbo.Device d ON d.DeviceId = la.DeviceId AND d.EndDate IS NULL
	JOIN dbo.Circuit c ON c.CircuitId = la.DeviceId
	JOIN dbo.Controller controller ON controller.ControllerId = c.ControllerId
	JOIN dbo.NetworkDevice nd ON nd.NetworkDeviceId = controller.NetworkDeviceId
	JOIN dbo.[Location] loc ON loc.LocationId = nd.LocationId
	LEFT JOIN dbo.DeviceSetting ds ON ds.DeviceId = c.CircuitId AND ds.SettingType = 'LockoutTagOut' AND ds.EndDate IS NULL
    LEFT JOIN dbo.DeviceSetting disabled ON disabled.DeviceId = c.CircuitId AND disabled.SettingType = 'PowerState' AND disabled.EndDate IS NULL AND disabled.CurrentValue LIKE '%Disabled%'
WHERE la.AlarmState <> 'Normal' AND la.AlarmType <> 'None' AND (ds.SettingId IS NULL OR ds.CurrentValue IN ('false', 'Off')) AND disabled.SettingId IS NULL
GROUP BY 
    loc.LocationId, 
    loc.Name, 
    CASE 
        WHEN la.AlarmState IN ('Active', 'Acknowledging', 'Clearing') THEN 'ActiveAlarm'
        WHEN la.AlarmState = 'Acknowledged' THEN 'AcknowledgedAlarm'
        ELSE 'Other'
    END
ORDER BY LocationName, NotificationType
";

    public MessageCenterView Handle(GetMessageCenterDataQuery query)
    {
        using var connection = new SqlConnection(_connectionStringProvider.DecryptedGenesisServerConnectionString);

        // The query object supplies @lastRead, and the column names and order match the
        // MessageCenterDataView constructor so each row can be built through it.
        var data = connection.Query<MessageCenterDataView>(_sql, query).ToLookup(o => o.NotificationType);

        var menu = new MessageCenterView();
        menu.ActiveAlarm.LoadData(data[NotificationType.ActiveAlarm.ToString()]);
        menu.AcknowledgedAlarm.LoadData(data[NotificationType.AcknowledgedAlarm.ToString()]);
        menu.CommsError.LoadData(data[NotificationType.CommsError.ToString()]);

        return menu;
    }
}
