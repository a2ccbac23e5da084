/*
 * Replaces the SQL Server view vwCurrentAlarms, which lists live alarms that are not Normal on
 * configured circuits, with their location, panel, controller and matching threshold setting. Up
 * first runs Down's guarded drop and then creates the view, so applying the migration works
 * whether or not the view already exists.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Galvinia.TraceNetCloud.Data.EntityFramework;
using Microsoft.EntityFrameworkCore;

#nullable disable

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Migrations
{
    public partial class CreateDashboardView : Migration
    {
        /// <summary>
        /// The drop is guarded by a lookup in sys.views, so it does nothing when the view is
        /// absent.
        /// </summary>
        private static readonly string _sqlDown =
@"
IF EXISTS (SELECT * FROM sys.views WHERE object_id = OBJECT_ID(N'[dbo].[vwCurrentAlarms]'))
BEGIN
    DROP VIEW [dbo].[vwCurrentAlarms];
END
GO";

        /// <summary>
        /// Each live alarm is joined to its circuit by matching la.DeviceId to CircuitId. It also
        /// needs a device row with no EndDate and a circuit marked 'Configured'. Circuits with an
        /// open LockoutTagOut or a Disabled PowerState setting are excluded by left-joining those
        /// settings and keeping only rows where no setting matched. The threshold setting is chosen
        /// from the alarm type: for example, 'CurrentHigh' pairs with 'CurrentHighAlarm', and '--'
        /// is shown when nothing matches. The panel columns fall back to the controller when there
        /// is no panel row.
        /// </summary>
        private static readonly string _sqlUp =
@"
CREATE VIEW [dbo].[vwCurrentAlarms]
WITH SCHEMABINDING
AS
SELECT 
	ISNULL([location].[LocationId], '00000000-0000-0000-0000-000000000000') AS LocationId
	,ISNULL([location].[Name], '[Unassigned]') AS LocationName
	,ISNULL(panel.PanelId, controller.ControllerId) AS [PanelId]
	,ISNULL(panel.[Name], controller.[Name]) AS PanelName
	,controller.ControllerId
	,controller.[ControllerType]
	,controller.[Name] AS ControllerName
	,c.CircuitId
	,c.[CircuitName]
	,la.LiveAlarmId
	,la.LastUpdatedDate
	,la.[AlarmType]
	,la.[DeviceIndex]
	,la.[AlarmState]
	,CASE 
		WHEN ds.CurrentValue IS NOT NULL THEN CAST(ds.CurrentValue AS VARCHAR(50))
		ELSE '--' 
	END AS [AlarmThreshold]
	,COUNT_BIG(*) AS Count
FROM dbo.[LiveAlarm] la
	JOIN dbo.[Device] d ON d.DeviceId = la.DeviceId AND d.EndDate IS NULL
	JOIN dbo.[Circuit] c ON c.CircuitId = la.DeviceId AND c.RegistrationStatus = 'Configured'
	JOIN dbo.[Controller] controller ON controller.ControllerId = c.ControllerId
	JOIN dbo.[NetworkDevice] nd ON nd.NetworkDeviceId = controller.NetworkDeviceId
	JOIN dbo.[Location] location ON location.LocationId = nd.LocationId
	LEFT JOIN dbo.[Panel] panel ON panel.PanelId = controller.PanelId
	LEFT JOIN dbo.DeviceSetting loto ON loto.DeviceId = c.CircuitId AND loto.SettingType = 'LockoutTagOut' AND loto.EndDate IS NULL AND loto.CurrentValue IN ('On', 'true')
	LEFT JOIN dbo.DeviceSetting disabled ON disabled.DeviceId = c.CircuitId AND disabled.SettingType = 'PowerState' AND disabled.EndDate IS NULL AND disabled.CurrentValue LIKE '%Disabled%'
	LEFT JOIN dbo.DeviceSetting ds ON ds.DeviceId = c.CircuitId AND ds.EndDate IS NULL AND 
		1 = CASE
				WHEN la.AlarmType = 'TemperatureTrip' AND ds.SettingType = 'TemperatureHighTrip' THEN 1
				WHEN la.AlarmType = 'TemperatureHigh' AND ds.SettingType = 'TemperatureHighAlarm' THEN 1
				WHEN la.AlarmType = 'TemperatureLow' AND ds.SettingType = 'TemperatureLowAlarm' THEN 1
				WHEN la.AlarmType = 'CurrentTrip' AND ds.SettingType = 'CurrentHighTrip' THEN 1
				WHEN la.AlarmType = 'CurrentHigh' AND ds.SettingType = 'CurrentHighAlarm' THEN 1
				WHEN la.AlarmType = 'CurrentLow' AND ds.SettingType = 'CurrentLowAlarm' THEN 1
				WHEN la.AlarmType = 'GroundCurrentTrip' AND ds.SettingType = 'GroundCurrentHighTrip' THEN 1
				WHEN la.AlarmType = 'GroundCurrentHigh' AND ds.SettingType = 'GroundCurrentHighAlarm' THEN 1
				ELSE 0
			END
WHERE la.AlarmState <> 'Normal' AND la.AlarmType <> 'None' AND loto.SettingId IS NULL AND disabled.SettingId IS NULL
GROUP BY 
	[location].[LocationId]
	,[location].[Name]
	,panel.PanelId
	,panel.[Name]
	,controller.ControllerId
	,controller.[ControllerType]
	,controller.[Name]
	,c.CircuitId
	,c.[CircuitName]
	,la.LiveAlarmId
	,la.LastUpdatedDate
	,la.[AlarmType]
	,la.[DeviceIndex]
	,la.[AlarmState]
	,ds.CurrentValue
GO";

        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // CREATE VIEW fails if the name already exists, so the view is dropped first.
            Down(migrationBuilder);

            migrationBuilder.Sql(_sqlUp);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Up also calls this method, so it must stay safe to run when the view does not exist.
            migrationBuilder.Sql(_sqlDown);
        }
    }
}
