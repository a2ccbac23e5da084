/*
 * Replaces the stored procedure procGetSiteOverview so that each circuit's temperature reading
 * comes back in the unit set on its controller, and can restore the earlier procedure that returns
 * the reading as stored. Two SQL scripts are held as constants: Up runs the new one through the
 * migration builder and Down runs the old one. Each script drops the procedure if it exists and
 * then recreates it, so either can run whether or not the procedure is already present. Both
 * procedures return the same column names, so code reading the result set sees the same shape in
 * either state.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Migrations
{
    public partial class AddDisplayUnitsToProcGetSiteOverview : Migration
    {
        /// <summary>
        /// For each alarm on a circuit, the highest state per device, alarm type and index is kept
        /// (Active 3 beats Pending 2 beats Acknowledged 1), and all counts become 0 when the
        /// PowerState setting starts with Disabled. temperatureSettings turns each controller's
        /// open DeviceSetting rows (EndDate null) into one row. A reading is converted only when
        /// its unit differs from the display unit, which is TemperatureUnitDisplay, else
        /// TemperatureUnits, else the reading's own unit, so a circuit with neither setting passes
        /// through unchanged. For example, 25 degC shown as degF gives 25*9/5+32 = 77.0, and 77 in
        /// any other unit gives (77-32)*5/9 = 25.0.
        /// </summary>
        private const string SqlUpdateProcGetSiteOverview = @"
DROP PROCEDURE IF EXISTS [dbo].[procGetSiteOverview]
GO

-- =============================================
-- Author:		Jordan Sample
-- Create date: 8-1-24
-- Description:	Gets the site overview data
-- =============================================
CREATE PROCEDURE [dbo].[procGetSiteOverview]
AS
BEGIN
	;WITH circuitAlarms AS (
		   SELECT DISTINCT
				 ac.CircuitId,
				 COALESCE(AlarmType, 'Normal') AS AlarmType,
				 DeviceIndex,
				 CASE
						WHEN avt.AlarmValue = 1 THEN 'Acknowledged'
						WHEN avt.AlarmValue = 2 THEN 'Pending'
						WHEN avt.AlarmValue = 3 THEN 'Active'
						ELSE 'Normal'
				 END AS AlarmState
		   FROM dbo.vwActiveCircuits ac
		   LEFT JOIN (
				 SELECT DISTINCT 
					   AlarmType, 
					   DeviceIndex, 
					   DeviceId, 
					   MAX(AlarmValue) AS AlarmValue
				 FROM (
						SELECT 
							   alarm.DeviceId, 
							   alarm.AlarmType, 
							   alarm.DeviceIndex,
							   CASE 
									 WHEN alarm.AlarmState = 'Acknowledged' THEN 1
									 WHEN alarm.AlarmState IN ('Acknowledging', 'Clearing', 'Pending') THEN 2
									 WHEN alarm.AlarmState = 'Active' THEN 3
									 ELSE 0
							   END AS AlarmValue
						FROM dbo.LiveAlarm alarm
						WHERE alarm.AlarmType <> 'None' AND alarm.AlarmState <> 'Normal'
						) AS SubQuery
				 GROUP BY DeviceId, AlarmType, DeviceIndex
				 ) avt ON avt.DeviceId = ac.CircuitId
	)
	, circuitAlarmCounts AS (
		SELECT
			ac.CircuitId,
			CASE WHEN powerState.CurrentValue LIKE 'Disabled%' THEN 0 
				 ELSE COALESCE(SUM(CASE WHEN AlarmState = 'Active' THEN 1 ELSE 0 END), 0) END AS NumberOfActiveAlarms,
			CASE WHEN powerState.CurrentValue LIKE 'Disabled%' THEN 0 
				 ELSE COALESCE(SUM(CASE WHEN AlarmState = 'Pending' THEN 1 ELSE 0 END), 0) END AS NumberOfPendingAlarms,
			CASE WHEN powerState.CurrentValue LIKE 'Disabled%' THEN 0 
				 ELSE COALESCE(SUM(CASE WHEN AlarmState = 'Acknowledged' THEN 1 ELSE 0 END), 0) END AS NumberOfAcknowledgedAlarms
		FROM dbo.vwActiveCircuits ac
		LEFT JOIN circuitAlarms ca ON ac.CircuitId = ca.CircuitId
		LEFT JOIN dbo.vwCurrentSettings powerState ON powerState.DeviceId = ac.CircuitId AND powerState.SettingType = 'PowerState'
		GROUP BY ac.CircuitId, powerState.CurrentValue
	)
    , settings AS (
        SELECT 
            ac.CircuitId AS DeviceId,
            COALESCE(MAX(CASE WHEN ds.SettingType = 'PowerState' THEN ds.CurrentValue ELSE '' END), 'DefaultPowerState') AS PowerState,
            COALESCE(MAX(CASE WHEN ds.SettingType = 'LockoutTagOut' THEN ds.CurrentValue ELSE '' END), 'DefaultLockoutTagOut') AS LockoutTagOut
        FROM 
            dbo.vwActiveCircuits ac
            LEFT JOIN dbo.vwCurrentSettings ds ON ac.CircuitId = ds.DeviceId AND ds.SettingType IN ('PowerState', 'LockoutTagOut')
        GROUP BY 
            ac.CircuitId
    )
	, temperatureSettings AS (
		SELECT 
			ds.DeviceId,
			MAX(CASE WHEN ds.SettingType = 'TemperatureUnits' THEN ds.CurrentValue END) AS TemperatureUnitsValue,
			MAX(CASE WHEN ds.SettingType = 'TemperatureUnitDisplay' THEN ds.CurrentValue END) AS TemperatureUnitDisplayValue
		FROM 
			dbo.DeviceSetting ds
		WHERE 
			ds.EndDate IS NULL
			AND ds.SettingType IN ('TemperatureUnits', 'TemperatureUnitDisplay')
		GROUP BY 
			ds.DeviceId
	)
	SELECT
		ISNULL(circuit.PanelId, circuit.ControllerId) AS PanelId
		,CASE
			WHEN circuit.PanelId IS NULL THEN circuit.ControllerName
			ELSE (SELECT [Name] FROM dbo.Panel WHERE PanelId = circuit.PanelId)
		END AS PanelName
		,circuit.CircuitId, circuit.ExternalId, circuit.CircuitNumber, circuit.CircuitName, CAST(circuit.IsAvailable ^ 1 AS bit) AS CommError
		,circuit.LocationName, ISNULL((SELECT [Name] FROM dbo.ProcessTag WHERE ProcessTagId = circuit.ProcessTagId), '') AS ProcessTagName
		,ISNULL(alarmCounts.NumberOfActiveAlarms, -1) AS NumberOfActiveAlarms
		,ISNULL(alarmCounts.NumberOfPendingAlarms, -1) AS NumberOfPendingAlarms
		,ISNULL(alarmCounts.NumberOfAcknowledgedAlarms, -1) AS NumberOfAcknowledgedAlarms
		,CASE
			WHEN s.PowerState LIKE 'Disabled%' THEN 1
			ELSE 0
		END AS IsDisabled
		,CASE
			WHEN s.LockoutTagOut IN ('true', 'On') THEN 1
			ELSE 0
		END AS LockoutTagOut
		,CASE
			WHEN lr.Unit = COALESCE(ts.TemperatureUnitDisplayValue, ts.TemperatureUnitsValue, lr.Unit) THEN lr.[Value]
			ELSE 
				CASE WHEN lr.Unit = 'degC' THEN ROUND((lr.[Value] * 9.0 / 5.0) + 32, 1) -- Convert °C to °F
				ELSE ROUND((lr.[Value] - 32) * 5.0 / 9.0, 1) -- Convert °F to °C
			END
		END AS [Value]
		,COALESCE(ts.TemperatureUnitDisplayValue, ts.TemperatureUnitsValue, lr.Unit) AS Unit
		,lr.ReadingType
	FROM
		dbo.vwCircuitDetails circuit
		LEFT JOIN temperatureSettings ts ON ts.DeviceId = circuit.ControllerId
		LEFT JOIN dbo.LiveReading lr ON lr.DeviceId = circuit.CircuitId AND ReadingType = 'Temperature' AND lr.DeviceIndex = 0
		JOIN settings s ON s.DeviceId = circuit.CircuitId
		JOIN circuitAlarmCounts alarmCounts ON alarmCounts.CircuitId = circuit.CircuitId
END
GO";
        
        /// <summary>
        /// This is the earlier form of the procedure, which Down restores. It has the same alarm,
        /// count and settings steps but no temperatureSettings step, so Value and Unit come
        /// straight from the LiveReading row with no conversion. Alarm counts still come back as -1
        /// when null, and 0 for a circuit whose power state is Disabled. GO separates the DROP from
        /// the CREATE PROCEDURE because SQL Server requires CREATE PROCEDURE to be the first
        /// statement in its batch.
        /// </summary>
        private const string SqlRevertProcGetSiteOverview = @"
DROP PROCEDURE IF EXISTS [dbo].[procGetSiteOverview]
GO

-- =============================================
-- Author:		Jordan Sample
-- Create date: 8-1-24
-- Description:	Gets the site overview data
-- =============================================
CREATE PROCEDURE [dbo].[procGetSiteOverview]
AS
BEGIN
	;WITH circuitAlarms AS (
		   SELECT DISTINCT
				 ac.CircuitId,
				 COALESCE(AlarmType, 'Normal') AS AlarmType,
				 DeviceIndex,
				 CASE
						WHEN avt.AlarmValue = 1 THEN 'Acknowledged'
						WHEN avt.AlarmValue = 2 THEN 'Pending'
						WHEN avt.AlarmValue = 3 THEN 'Active'
						ELSE 'Normal'
				 END AS AlarmState
		   FROM dbo.vwActiveCircuits ac
		   LEFT JOIN (
				 SELECT DISTINCT 
					   AlarmType, 
					   DeviceIndex, 
					   DeviceId, 
					   MAX(AlarmValue) AS AlarmValue
				 FROM (
						SELECT 
							   alarm.DeviceId, 
							   alarm.AlarmType, 
							   alarm.DeviceIndex,
							   CASE 
									 WHEN alarm.AlarmState = 'Acknowledged' THEN 1
									 WHEN alarm.AlarmState IN ('Acknowledging', 'Clearing', 'Pending') THEN 2
									 WHEN alarm.AlarmState = 'Active' THEN 3
									 ELSE 0
							   END AS AlarmValue
						FROM dbo.LiveAlarm alarm
						WHERE alarm.AlarmType <> 'None' AND alarm.AlarmState <> 'Normal'
						) AS SubQuery
				 GROUP BY DeviceId, AlarmType, DeviceIndex
				 ) avt ON avt.DeviceId = ac.CircuitId
	)
	, circuitAlarmCounts AS (
		SELECT
			ac.CircuitId,
			CASE WHEN powerState.CurrentValue LIKE 'Disabled%' THEN 0 
				 ELSE COALESCE(SUM(CASE WHEN AlarmState = 'Active' THEN 1 ELSE 0 END), 0) END AS NumberOfActiveAlarms,
			CASE WHEN powerState.CurrentValue LIKE 'Disabled%' THEN 0 
				 ELSE COALESCE(SUM(CASE WHEN AlarmState = 'Pending' THEN 1 ELSE 0 END), 0) END AS NumberOfPendingAlarms,
			CASE WHEN powerState.CurrentValue LIKE 'Disabled%' THEN 0 
				 ELSE COALESCE(SUM(CASE WHEN AlarmState = 'Acknowledged' THEN 1 ELSE 0 END), 0) END AS NumberOfAcknowledgedAlarms
		FROM dbo.vwActiveCircuits ac
		LEFT JOIN circuitAlarms ca ON ac.CircuitId = ca.CircuitId
		LEFT JOIN dbo.vwCurrentSettings powerState ON powerState.DeviceId = ac.CircuitId AND powerState.SettingType = 'PowerState'
		GROUP BY ac.CircuitId, powerState.CurrentValue
	)
    , settings AS (
        SELECT 
            ac.CircuitId AS DeviceId,
            COALESCE(MAX(CASE WHEN ds.SettingType = 'PowerState' THEN ds.CurrentValue ELSE '' END), 'DefaultPowerState') AS PowerState,
            COALESCE(MAX(CASE WHEN ds.SettingType = 'LockoutTagOut' THEN ds.CurrentValue ELSE '' END), 'DefaultLockoutTagOut') AS LockoutTagOut
        FROM 
            dbo.vwActiveCircuits ac
            LEFT JOIN dbo.vwCurrentSettings ds ON ac.CircuitId = ds.DeviceId AND ds.SettingType IN ('PowerState', 'LockoutTagOut')
        GROUP BY 
            ac.CircuitId
    )
	SELECT
		ISNULL(circuit.PanelId, circuit.ControllerId) AS PanelId
		,CASE
			WHEN circuit.PanelId IS NULL THEN circuit.ControllerName
			ELSE (SELECT [Name] FROM dbo.Panel WHERE PanelId = circuit.PanelId)
		END AS PanelName
		,circuit.CircuitId, circuit.ExternalId, circuit.CircuitNumber, circuit.CircuitName, CAST(circuit.IsAvailable ^ 1 AS bit) AS CommError
		,circuit.LocationName, ISNULL((SELECT [Name] FROM dbo.ProcessTag WHERE ProcessTagId = circuit.ProcessTagId), '') AS ProcessTagName
		,ISNULL(alarmCounts.NumberOfActiveAlarms, -1) AS NumberOfActiveAlarms
		,ISNULL(alarmCounts.NumberOfPendingAlarms, -1) AS NumberOfPendingAlarms
		,ISNULL(alarmCounts.NumberOfAcknowledgedAlarms, -1) AS NumberOfAcknowledgedAlarms
		,CASE
			WHEN s.PowerState LIKE 'Disabled%' THEN 1
			ELSE 0
		END AS IsDisabled
		,CASE
			WHEN s.LockoutTagOut IN ('true', 'On') THEN 1
			ELSE 0
		END AS LockoutTagOut
		,lr.Value
		,lr.Unit
		,lr.ReadingType
	FROM
		dbo.vwCircuitDetails circuit
		LEFT JOIN dbo.LiveReading lr ON lr.DeviceId = circuit.CircuitId AND ReadingType = 'Temperature' AND lr.DeviceIndex = 0
		JOIN settings s ON s.DeviceId = circuit.CircuitId
		JOIN circuitAlarmCounts alarmCounts ON alarmCounts.CircuitId = circuit.CircuitId
END
GO";
        /// <summary>
        /// Installs the display-unit version. Because the script drops before creating, running it
        /// on a database that already has this procedure just rebuilds it. No table, column or
        /// index changes are made here, which is why the target model in the designer file needs no
        /// new entries.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The script contains GO lines, and the SQL Server provider splits Sql text on them
            // into separate batches. That split keeps the DROP and the CREATE PROCEDURE in
            // different batches as the server requires.
            migrationBuilder.Sql(SqlUpdateProcGetSiteOverview);
        }

        /// <summary>
        /// Undoes Up by recreating the earlier procedure. Only the procedure definition changes in
        /// either direction; no stored data is touched.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The revert script uses the same drop-then-create steps, so it still succeeds if the
            // procedure is missing when Down runs.
            migrationBuilder.Sql(SqlRevertProcGetSiteOverview);
        }
    }
}
