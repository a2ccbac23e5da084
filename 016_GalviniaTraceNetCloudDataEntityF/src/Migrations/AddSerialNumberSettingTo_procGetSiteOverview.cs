/*
 * Replaces the stored procedure procGetSiteOverview, which returns one row per circuit with panel,
 * alarm, setting and live temperature data. Up installs the version held in SqlUpdateProc, which
 * adds a ShowInList flag based on each circuit's SerialNumber setting. Down reinstalls the version
 * in SqlRevertProc, which has no such flag and instead converts the temperature reading into a
 * unit set on the circuit's controller. Both scripts drop the procedure before creating it and put
 * GO between the two steps, because SQL Server requires CREATE PROCEDURE to be the first statement
 * in its batch.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

#nullable disable

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Migrations
{
    /// <inheritdoc />
    public partial class AddSerialNumberSettingTo_procGetSiteOverview : Migration
    {
        /// <summary>
        /// Script applied by Up. In circuitAlarms, alarm states are ranked as Acknowledged=1,
        /// Acknowledging/Clearing/Pending=2 and Active=3, and the MAX per device, alarm type and
        /// index is mapped back to a state. For example, an Acknowledged row and an Active row for
        /// the same type and index give MAX 3, which becomes Active. circuitAlarmCounts totals
        /// those states per circuit and forces every count to 0 when PowerState starts with
        /// Disabled. The settings CTE turns PowerState, LockoutTagOut and SerialNumber into
        /// columns. A circuit with no SerialNumber row gets '' from the ELSE branch, so ShowInList
        /// is 1. ShowInList is 0 only when the serial is exactly '0'.
        /// </summary>
        internal const string SqlUpdateProc = @"
DROP PROCEDURE IF EXISTS [dbo].[procGetSiteOverview]
GO

-- =============================================
-- Author:		Alex Sample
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
            COALESCE(MAX(CASE WHEN ds.SettingType = 'LockoutTagOut' THEN ds.CurrentValue ELSE '' END), 'DefaultLockoutTagOut') AS LockoutTagOut,
            MAX(CASE WHEN ds.SettingType = 'SerialNumber' THEN ds.CurrentValue ELSE '' END) AS SerialNumber
        FROM 
            dbo.vwActiveCircuits ac
            LEFT JOIN dbo.vwCurrentSettings ds ON ac.CircuitId = ds.DeviceId AND ds.SettingType IN ('PowerState', 'LockoutTagOut', 'SerialNumber')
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
		,CASE
			WHEN s.SerialNumber = '0' THEN 0
			ELSE 1
		END AS ShowInList		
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
        /// Script applied by Down. Its alarm and settings CTEs match the Up script, except that it
        /// has no SerialNumber column and no ShowInList. temperatureSettings turns each device's
        /// current TemperatureUnitDisplay and TemperatureUnits values into columns, where current
        /// means EndDate is NULL, and it is joined on the circuit's ControllerId. The target unit
        /// is the display value, else the units value, else the reading's own unit. When the
        /// reading's unit already matches the target, Value passes through unchanged. Otherwise a
        /// degC reading is converted to Fahrenheit, for example 25 becomes 77.0. Any other unit is
        /// treated as Fahrenheit and converted to Celsius, rounded to one decimal, for example 98.6
        /// becomes 37.0.
        /// </summary>
        const string SqlRevertProc = @"
DROP PROCEDURE IF EXISTS [dbo].[procGetSiteOverview]
GO

-- =============================================
-- Author:		Alex Sample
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

        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Because of DROP PROCEDURE IF EXISTS, the script succeeds whether or not an earlier
            // version of the procedure is present.
            migrationBuilder.Sql(SqlUpdateProc);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Recreates the earlier procedure, so callers lose the ShowInList column and get
            // converted temperatures again.
            migrationBuilder.Sql(SqlRevertProc);
        }
    }
}
