/*
 * Replaces the SQL Server view vwCurrentAlarms by running two raw SQL batches in Up: the first
 * drops any existing view and the second creates it again with schema binding. The view lists live
 * alarms whose state is not Normal and whose type is not None. It covers only Configured circuits
 * whose device row has no end date, joined up through controller, network device and location,
 * plus the panel when there is one. Circuits with an open LockoutTagOut setting or an open
 * Disabled power state are left out, and each row carries the alarm's matching threshold setting
 * when one exists.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Migrations
{
    /// <inheritdoc />
    public partial class UpdateCurrentAlarmsView : Migration
    {
        /// <summary>
        /// The existence check lets this batch run whether or not the view is already there.
        /// </summary>
        private const string _sqlDropView = @"
IF EXISTS (SELECT * FROM sys.views WHERE object_id = OBJECT_ID(N'[dbo].[vwCurrentAlarms]'))
    DROP VIEW [dbo].[vwCurrentAlarms];
GO";

        /// <summary>
        /// The last join maps each alarm type to one threshold setting type. For example, a
        /// CurrentHigh alarm picks the open index-0 CurrentHighAlarm setting; with no match
        /// AlarmThreshold is '--' and the unit and date are null. When the controller has no panel,
        /// the panel id and name fall back to the controller's own. SCHEMABINDING ties the view to
        /// the referenced tables, so their referenced columns cannot be altered or dropped while
        /// the view exists.
        /// </summary>
        private const string _sqlCreateNewView = @"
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
	,ds.SettingUnit AS [AlarmThresholdUnit]
	,ds.LastUpdatedDate AS [AlarmThresholdUpdatedDate]
	,COUNT_BIG(*) AS Count
FROM dbo.[LiveAlarm] la

	JOIN dbo.[Device] d
        ON d.DeviceId = la.DeviceId
        AND d.EndDate IS NULL

	JOIN dbo.[Circuit] c
        ON c.CircuitId = la.DeviceId
        AND c.RegistrationStatus = 'Configured'

	JOIN dbo.[Controller] controller
        ON controller.ControllerId = c.ControllerId

	JOIN dbo.[NetworkDevice] nd
        ON nd.NetworkDeviceId = controller.NetworkDeviceId

	JOIN dbo.[Location] location
        ON location.LocationId = nd.LocationId

	LEFT JOIN dbo.[Panel] panel
        ON panel.PanelId = controller.PanelId

	LEFT JOIN dbo.DeviceSetting [loto]
        ON loto.DeviceId = c.CircuitId
        AND loto.SettingType = 'LockoutTagOut'
        AND loto.EndDate IS NULL
        AND loto.DeviceIndex = 0
        AND loto.CurrentValue IN ('On', 'true')

	LEFT JOIN dbo.DeviceSetting [disabled]
        ON [disabled].DeviceId = c.CircuitId
        AND [disabled].SettingType = 'PowerState'
        AND [disabled].EndDate IS NULL
        AND [disabled].DeviceIndex = 0
        AND [disabled].CurrentValue LIKE '%Disabled%'

	LEFT JOIN dbo.DeviceSetting ds ON ds.DeviceId = c.CircuitId AND ds.EndDate IS NULL AND ds.DeviceIndex = 0 AND 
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
	,ds.SettingUnit
	,ds.LastUpdatedDate
GO";

        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The drop must run before the create, since CREATE VIEW fails on a name that already
            // exists.
            migrationBuilder.Sql(_sqlDropView);
            // The new definition is built from the string above, so any change to the view's
            // columns or filters is made there.
            migrationBuilder.Sql(_sqlCreateNewView);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
        }
    }
}
