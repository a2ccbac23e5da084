/*
 * Replaces two read procedures through a migration. The first is procGetSiteOverview, which
 * returns rows per circuit with alarm counts, disabled, lockout, list and forced-on flags and its
 * temperature reading. The second is procGetActiveAlarms, which returns a list of locations and
 * panels and then rows for circuits whose current alarm is not Normal, each with its latest report
 * row, note and converted temperatures. The DbContext and Migration attributes bind the class to
 * EFContext and give it the identifier that EF Core orders and records it by. Up drops and creates
 * each procedure from the constants here. Down runs the SqlUpdateProc constants of
 * AddSerialNumberSettingTo_procGetSiteOverview and ExcludeUnmappedT2000CircuitsFromDashboard.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Migrations
{
    /// <summary>
    /// Re-creates two procedures that earlier migrations left faulty, because an applied migration
    /// never runs again. Each Up body is the latest body (AddSerialNumberSettingTo_procGetSiteOverview,
    /// ExcludeUnmappedT2000CircuitsFromDashboard) with only the faulty lines changed; Down puts those
    /// latest bodies back.
    /// </summary>
    [DbContext(typeof(EFContext))]
    [Migration("20261214100000_RecreateSiteOverviewAndActiveAlarmsProcedures")]
    public class RecreateSiteOverviewAndActiveAlarmsProcedures : Migration
    {
        /// <summary>
        /// procGetSiteOverview: also returns IsForcedOn, 1 when the circuit's PowerState is one of
        /// the ForcedOn states (ForcedOn, ForcedOnPS, ForcedOnAmbient, ForcedOnDual), so the site
        /// overview counts forced-on circuits (it never returned the column, so the count was 0).
        /// </summary>
        private const string SqlUpSiteOverviewProc = @"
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
		,CASE
			WHEN s.PowerState LIKE 'ForcedOn%' THEN 1
			ELSE 0
		END AS IsForcedOn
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
        /// procGetActiveAlarms: temperatureUnitOverride filters the setting types in the join, not
        /// in WHERE, so a circuit whose controller has no temperature unit setting keeps its row and
        /// falls back to its live reading's unit (the WHERE dropped it, so no conversion applied).
        /// </summary>
        private const string SqlUpActiveAlarmsProc = @"
DROP PROCEDURE IF EXISTS dbo.procGetActiveAlarms
GO

-- =============================================
-- Author:		Alex Sample
-- Create date: 7-31-24
-- Description:	Gets active alarms for the Alarms Dashboard screen
-- =============================================
CREATE PROCEDURE [dbo].[procGetActiveAlarms]
AS
BEGIN
	SELECT DISTINCT
		circuit.LocationId,
		circuit.LocationName,
		ISNULL(circuit.PanelId, circuit.ControllerId) AS PanelId,
		ISNULL(panel.[Name], circuit.ControllerName) AS PanelName
	FROM
		dbo.vwCircuitDetails circuit
		LEFT JOIN dbo.Panel panel ON panel.PanelId = circuit.PanelId;

	WITH temperatureUnitOverride AS (
		SELECT 
			c.CircuitId,
			COALESCE(
				MAX(CASE WHEN ds.SettingType = 'TemperatureUnitDisplay' THEN ds.CurrentValue END),
				MAX(CASE WHEN ds.SettingType = 'TemperatureUnits' THEN ds.CurrentValue END),
				MAX(lr.Unit)
			) AS TemperatureDisplayUnits
		FROM
			dbo.Circuit c
			JOIN Device cd ON cd.DeviceId = c.CircuitId AND cd.EndDate IS NULL
			LEFT JOIN dbo.DeviceSetting ds ON ds.DeviceId = c.ControllerId AND ds.EndDate IS NULL AND ds.SettingType IN ('TemperatureUnits', 'TemperatureUnitDisplay')
			LEFT JOIN LiveReading lr ON lr.DeviceId = c.CircuitId AND lr.ReadingType = 'Temperature'
		GROUP BY 
			c.CircuitId
	)
	, circuitSettings AS (
		SELECT 
			ds.DeviceId AS CircuitId,
			MAX(CASE WHEN ds.SettingType = 'PowerState' THEN ds.CurrentValue END) AS PowerState
		FROM
			dbo.DeviceSetting ds
			JOIN Circuit c ON c.CircuitId = ds.DeviceId
		WHERE 
			ds.EndDate IS NULL
			AND ds.SettingType IN ('PowerState')
		GROUP BY 
			ds.DeviceId
	)
	, note AS (
		SELECT n.*, ROW_NUMBER() OVER(PARTITION BY n.DeviceId ORDER BY n.LastUpdatedDate DESC) AS Freshness
		FROM dbo.Notes n
	)
	SELECT DISTINCT
		ac.[LocationId],
		ac.[LocationName],
		ISNULL(ac.PanelId, ac.ControllerId) AS PanelId,
		ISNULL(panel.[Name], ac.ControllerName) AS PanelName,
		ac.[ControllerId],
		ac.[ControllerType],
		ac.[ControllerName],
		ac.[CircuitId],
		ac.[CircuitName],
		ca.[LiveAlarmId],
		ca.[LastUpdatedDate],
		ca.[AlarmType],
		ca.[DeviceIndex],
		ca.[AlarmState],
		CASE
			WHEN ca.[AlarmThresholdUnit] = 'degC' AND ts.TemperatureDisplayUnits = 'degF' THEN (ROUND(CAST(ca.[AlarmThreshold] AS FLOAT), 1) * 9.0 / 5.0) + 32 -- Convert °C to °F
			WHEN ca.[AlarmThresholdUnit] = 'degF' AND ts.TemperatureDisplayUnits = 'degC' THEN (ROUND(CAST(ca.[AlarmThreshold] AS FLOAT), 1) - 32) * 5.0 / 9.0 -- Convert °F to °C
			WHEN ISNUMERIC(ca.[AlarmThreshold]) = 1 THEN ROUND(CAST(ca.[AlarmThreshold] AS FLOAT), 1)
			ELSE NULL
		END
		AS [AlarmThreshold],
		REPLACE(CASE -- If a conversion took place, return the display units
			WHEN ISNUMERIC(ca.AlarmThreshold) = 0 THEN NULL
			WHEN ca.[AlarmThresholdUnit] <> ts.TemperatureDisplayUnits AND ca.[AlarmThresholdUnit] IN ('degC', 'degF') AND ts.TemperatureDisplayUnits IN ('degC', 'degF') THEN ts.TemperatureDisplayUnits
			ELSE ca.[AlarmThresholdUnit] -- Otherwise, return the original units
		END, 'deg', '°')
		AS [AlarmThresholdUnit],
		ca.[AlarmThresholdUpdatedDate],
		ca.[Count],
		car.[SensorValue],
		car.[Unit],
		car.[ThresholdSensorValueDelta],
		car.[NormalState],
		car.[ActiveState],
		car.[AcknowledgingState],
		car.[AcknowledgedState],
		car.[AlarmUserAcked],
		n.NoteText AS [RecentCircuitNote],
		n.LastUpdatedDate AS [NoteDateTime],
		n.LastUpdatedBy AS [NotedBy],
		CASE
			WHEN liveTemp.Unit = 'degC' AND ts.TemperatureDisplayUnits = 'degF' THEN (ROUND(CAST(liveTemp.[Value] AS FLOAT), 1) * 9.0 / 5.0) + 32 -- Convert °C to °F
			WHEN liveTemp.Unit = 'degF' AND ts.TemperatureDisplayUnits = 'degC' THEN (ROUND(CAST(liveTemp.[Value] AS FLOAT), 1) - 32) * 5.0 / 9.0 -- Convert °F to °C
			ELSE ROUND(CAST(liveTemp.[Value] AS FLOAT), 1)
		END
		AS [LastTemperatureValue],
		REPLACE(CASE -- If a conversion took place, return the display units
			WHEN liveTemp.Unit <> ts.TemperatureDisplayUnits AND liveTemp.Unit IN ('degC', 'degF') AND ts.TemperatureDisplayUnits IN ('degC', 'degF') THEN ts.TemperatureDisplayUnits
			ELSE liveTemp.Unit -- Otherwise, return the original units (to cover the unlikely cases of an unsupported Rankine or Kelvin values
		END, 'deg', '°')
		AS [LastTemperatureUnit],
		liveTemp.LastUpdatedDate AS [LastTemperatureOccurred],
		liveCurr.[Value] AS [LastCurrentValue],
		liveCurr.Unit AS [LastCurrentUnit],
		liveCurr.LastUpdatedDate AS [LastCurrentOccurred],
		c.RegistrationStatus,
		c.IsAvailable
	FROM
		dbo.vwCircuitDetails ac
		JOIN dbo.Circuit c ON c.CircuitId = ac.CircuitId
		LEFT JOIN circuitSettings ON circuitSettings.CircuitId = c.CircuitId
		LEFT JOIN dbo.Panel panel ON panel.PanelId = ac.PanelId
		LEFT JOIN dbo.vwCurrentAlarms ca ON ca.CircuitId = ac.CircuitId
		LEFT JOIN note n ON n.DeviceId = ac.CircuitId AND n.Freshness = 1
		LEFT JOIN dbo.LiveReading liveTemp ON liveTemp.DeviceId = ac.CircuitId AND liveTemp.ReadingType = 'Temperature' AND liveTemp.DeviceIndex = 0
		LEFT JOIN dbo.LiveReading liveCurr ON liveCurr.DeviceId = ac.CircuitId AND liveCurr.ReadingType = 'Current' AND liveCurr.DeviceIndex = 0
		LEFT JOIN temperatureUnitOverride ts ON ts.CircuitId = ac.CircuitId
		OUTER APPLY (
			SELECT TOP(1) *
			FROM dbo.[CircuitAlarmReport] car
			WHERE car.CircuitId = ca.CircuitId
				AND car.DeviceIndex = ca.DeviceIndex
				AND car.AlarmType = ca.AlarmType
				AND car.IsTerminated = 0
			ORDER BY car.Id DESC
		) car
	WHERE
		ca.AlarmState <> 'Normal'
		AND (ac.[ControllerType] <> 'T2000' OR (ac.[ControllerType] = 'T2000' AND circuitSettings.PowerState = 'Enabled'))
END
GO
";

        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // In the site overview, LiveAlarm states are scored Acknowledged 1, Acknowledging,
            // Clearing or Pending 2, and Active 3. The highest score per device, alarm type and
            // index wins, so a circuit holding Acknowledged and Active rows for one
            // TemperatureHigh index counts as one Active alarm. Counts are forced to 0 when the
            // PowerState setting starts with 'Disabled'. The settings CTE pivots PowerState,
            // LockoutTagOut and SerialNumber per circuit. ShowInList is 0 only for SerialNumber
            // '0', and IsForcedOn is 1 when PowerState starts with 'ForcedOn'. DROP IF EXISTS
            // followed by CREATE makes a first run and a rerun leave the same procedure.
            migrationBuilder.Sql(SqlUpSiteOverviewProc);
            // In the active alarms procedure, the first SELECT ends with ';' because a WITH that
            // follows another statement in the batch must be preceded by one. The display unit
            // comes from the controller's open TemperatureUnitDisplay setting, else from
            // TemperatureUnits, else from the circuit's live temperature unit. Values are rounded
            // to one decimal before conversion: 21.46 degC shown in degF becomes 21.5 * 9 / 5 + 32
            // = 70.7, and 'deg' is replaced by '°'. OUTER APPLY takes the highest-Id report that
            // is not terminated. The WHERE drops circuits with no current alarm, since NULL <>
            // 'Normal' is not true, and T2000 circuits unless PowerState is 'Enabled'.
            migrationBuilder.Sql(SqlUpActiveAlarmsProc);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down restores procGetSiteOverview from the SqlUpdateProc constant of
            // AddSerialNumberSettingTo_procGetSiteOverview. Only the procedure text changes, and
            // the tables it reads keep their data.
            migrationBuilder.Sql(AddSerialNumberSettingTo_procGetSiteOverview.SqlUpdateProc);
            // Then procGetActiveAlarms comes back from the SqlUpdateProc constant of
            // ExcludeUnmappedT2000CircuitsFromDashboard. The Up bodies here do not call each
            // other, so this order only mirrors Up.
            migrationBuilder.Sql(ExcludeUnmappedT2000CircuitsFromDashboard.SqlUpdateProc);
        }
    }
}
