/*
 * Replaces two SQL Server objects, the stored procedure dbo.procGetActiveAlarms and the
 * schema-bound view dbo.vwCurrentAlarms, with new T-SQL text, and swaps in the matching revert
 * text on rollback. Four string constants hold complete scripts, and each script drops its object
 * before recreating it. Up runs the two update scripts and Down runs the two revert scripts,
 * procedure first in both cases. The procedure reads its alarm rows from the view by name, so both
 * must exist for it to run. BuildTargetModel issues no SQL; it describes the entity model, with
 * its tables, keys, indexes, triggers and relationships, as it stands once this migration is
 * applied.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore;
using Galvinia.TraceNetCloud.Data.EntityFramework;

#nullable disable

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(EFContext))]
    [Migration("20241022182748_procGetActiveAlarms_getStatuses")]
    public class procGetActiveAlarms_getStatuses : Migration
    {
        /// <summary>
        /// Update script for the procedure. The GO after DROP ends that batch, since SQL Server
        /// requires CREATE PROCEDURE to open a batch of its own. The procedure returns two result
        /// sets in order. The first holds distinct location and panel pairs for every circuit in
        /// vwCircuitDetails, with the controller's id and name standing in for a missing panel. The
        /// second holds one row per current alarm. The note CTE numbers each device's notes newest
        /// first, so Freshness = 1 keeps only the latest. OUTER APPLY takes the highest-Id
        /// non-terminated CircuitAlarmReport for the same circuit, index and alarm type, and leaves
        /// its columns NULL when none exists.
        /// </summary>
        private const string SqlUpdateProc = @"
DROP PROCEDURE IF EXISTS dbo.procGetActiveAlarms
GO

-- =============================================
-- Author:		Alex Example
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
			LEFT JOIN dbo.DeviceSetting ds ON ds.DeviceId = c.ControllerId AND ds.EndDate IS NULL
			LEFT JOIN LiveReading lr ON lr.DeviceId = c.CircuitId AND lr.ReadingType = 'Temperature'
		WHERE 
			ds.EndDate IS NULL
			AND ds.SettingType IN ('TemperatureUnits', 'TemperatureUnitDisplay')
		GROUP BY 
			c.CircuitId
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
			ca.AlarmState <> 'Normal';
END
GO";

        /// <summary>
        /// Revert script for the procedure. It matches the update text except that it does not join
        /// dbo.Circuit, so it returns neither RegistrationStatus nor IsAvailable. In both texts the
        /// final WHERE compares ca.AlarmState, which is NULL when the view has no row for the
        /// circuit. That comparison is then unknown, so only circuits with at least one current
        /// alarm reach the second result set. When ts has no row for a circuit, every comparison
        /// with TemperatureDisplayUnits is also unknown, so values come through rounded but
        /// unconverted, with their stored unit.
        /// </summary>
        private const string SqlRevertProc = @"
DROP PROCEDURE IF EXISTS dbo.procGetActiveAlarms
GO

-- =============================================
-- Author:		Alex Example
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
			LEFT JOIN dbo.DeviceSetting ds ON ds.DeviceId = c.ControllerId AND ds.EndDate IS NULL
			LEFT JOIN LiveReading lr ON lr.DeviceId = c.CircuitId AND lr.ReadingType = 'Temperature'
		WHERE 
			ds.EndDate IS NULL
			AND ds.SettingType IN ('TemperatureUnits', 'TemperatureUnitDisplay')
		GROUP BY 
			c.CircuitId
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
			liveCurr.LastUpdatedDate AS [LastCurrentOccurred]
		FROM
			dbo.vwCircuitDetails ac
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
			ca.AlarmState <> 'Normal';
END
GO";

        /// <summary>
        /// Update script for the view. WITH SCHEMABINDING requires two-part names such as
        /// dbo.[LiveAlarm] for every object it references. A row starts from a LiveAlarm whose
        /// DeviceId has an open Device row (EndDate IS NULL) and equals a CircuitId. It then
        /// follows controller, network device and location through inner joins, so an alarm whose
        /// network device has no location is left out. The panel join is optional. The loto and
        /// disabled joins act only as filters: the WHERE keeps a row when neither join found an
        /// open index-0 setting, such as LockoutTagOut 'On' or a PowerState containing 'Disabled'.
        /// </summary>
        private const string SqlUpdateView = @"
DROP VIEW IF EXISTS [dbo].[vwCurrentAlarms]
GO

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
        AND c.RegistrationStatus IN ('Configured', 'comm_error')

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
        ON disabled.DeviceId = c.CircuitId
        AND disabled.SettingType = 'PowerState'
        AND disabled.EndDate IS NULL
        AND disabled.DeviceIndex = 0
        AND disabled.CurrentValue LIKE '%Disabled%'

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
        /// <summary>
        /// Revert script for the view. It matches the update text except that the circuit join
        /// accepts only RegistrationStatus 'Configured'. Alarms on circuits in 'comm_error'
        /// therefore leave the view, and with it the procedure's alarm rows.
        /// </summary>
        private const string SqlRevertView = @"
DROP VIEW IF EXISTS [dbo].[vwCurrentAlarms]
GO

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
        AND c.RegistrationStatus IN ('Configured')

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
        ON disabled.DeviceId = c.CircuitId
        AND disabled.SettingType = 'PowerState'
        AND disabled.EndDate IS NULL
        AND disabled.DeviceIndex = 0
        AND disabled.CurrentValue LIKE '%Disabled%'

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
        /// <summary>
        /// Runs the procedure script, then the view script. The procedure is not schema-bound, and
        /// names inside it are resolved when it runs, so dropping and recreating the view after it
        /// does not break it. EF Core's SQL Server migrations split each Sql string at its GO lines
        /// and run the pieces as separate batches. Passing false for suppressTransaction keeps the
        /// scripts inside the migration's transaction, so a failing CREATE rolls back the DROP that
        /// came before it.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Runs the procedure script. The temperatureUnitOverride CTE picks the display unit
            // from open settings on each circuit's controller. TemperatureUnitDisplay wins over
            // TemperatureUnits, which wins over the circuit's live temperature unit, and MAX picks
            // one value when several rows match; 'degF' sorts above 'degC'. A value is rounded to
            // one decimal before conversion, not after. For example, 100 degC shown as degF gives
            // 100 * 9 / 5 + 32 = 212, while 70 degF shown as degC gives (70 - 32) * 5 / 9 =
            // 21.111. The unit column then reports the display unit, and REPLACE turns 'degF' into
            // '°F'.
            migrationBuilder.Sql(SqlUpdateProc, false);
            // Runs the view script. The ds join pairs each alarm type with one threshold setting
            // type at index 0, for example 'CurrentHigh' with 'CurrentHighAlarm'. An alarm type
            // outside the eight listed, or a circuit without that setting, leaves ds NULL.
            // AlarmThreshold then becomes '--' and its unit NULL, so the procedure's conversion
            // branches cannot fire. GROUP BY covers every output column, so duplicate join rows
            // collapse and Count records how many were folded together; it is 2, for example, if
            // two open Device rows share one DeviceId. This text admits circuits in 'comm_error'
            // as well as 'Configured'.
            migrationBuilder.Sql(SqlUpdateView, false);
        }

        /// <summary>
        /// Undoes Up by running the revert texts in the same order, procedure first and then view.
        /// Each script starts with DROP ... IF EXISTS, so it still succeeds when the object is
        /// already missing, and its CREATE then rebuilds the object.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rebuilds the procedure without the dbo.Circuit join, so the second result set loses
            // the RegistrationStatus and IsAvailable columns.
            migrationBuilder.Sql(SqlRevertProc, false);
            // Rebuilds the view to accept only 'Configured' circuits. The restored procedure picks
            // this up the next time it runs, because it resolves the view by name.
            migrationBuilder.Sql(SqlRevertView, false);
        }

        /// <summary>
        /// Describes the entity model as it stands once this migration is applied. EF reads it as
        /// the migration's target model, and it runs nothing against the database. The earlier
        /// blocks declare columns, keys, indexes and table mapping for each entity. The blocks from
        /// the second CircuitEF entry onward add relationships and navigations between entities
        /// already declared.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // EF keeps the key and index names it derives within 128 characters, which is the SQL
            // Server identifier limit.
            modelBuilder
                .HasAnnotation("ProductVersion", "8.0.4")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // Makes identity with seed 1 and increment 1 the model-wide default for integer keys
            // that SQL Server fills. The per-entity UseIdentityColumn calls below state the same
            // seed and step for each key.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder, 1L, 1);

            // One of several Panel subtypes kept in the single Panel table under
            // table-per-hierarchy mapping. It adds no columns of its own.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.AccutronPanelEF", b =>
                {
                    b.HasBaseType("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF");

                    // A Panel row loads as this type only when its Discriminator holds exactly
                    // this value, which must fit the 21-character column set on PanelEF.
                    b.HasDiscriminator().HasValue("AccutronPanel");
                });

            // Alarm rows keyed by a bigint identity. AlarmState, AlarmType and ExternalId each get
            // a separate, explicitly named single-column index rather than one composite index.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.AlarmEF", b =>
                {
                    b.Property<long>("AlarmId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint");

                    // Seed 1 and step 1: the first alarm inserted gets AlarmId 1 and the next gets
                    // 2. EF reads the value back after the insert instead of sending one.
                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("AlarmId"), 1L, 1);

                    b.Property<string>("AlarmState")
                        .HasColumnType("nvarchar(48)");

                    b.Property<string>("AlarmType")
                        .HasColumnType("nvarchar(48)");

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<byte>("DeviceIndex")
                        .HasColumnType("tinyint");

                    b.Property<DateTimeOffset>("EventDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("ExternalId")
                        .HasColumnType("nvarchar(16)");

                    b.HasKey("AlarmId");

                    b.HasIndex(new[] { "AlarmState" }).HasDatabaseName("IX_Alarm_AlarmState");

                    b.HasIndex(new[] { "AlarmType" }).HasDatabaseName("IX_Alarm_AlarmType");

                    b.HasIndex(new[] { "ExternalId" }).HasDatabaseName("IX_Alarm_ExternalId");

                    b.ToTable("Alarm", (string)null);
                });

            // Circuit table mapping. EF fills CircuitId with a new GUID on insert when none is
            // set. ControllerId is required, while LimiterDeviceId and ProcessTagId are optional
            // links configured further down.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.CircuitEF", b =>
                {
                    b.Property<Guid>("CircuitId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("CircuitName")
                        .HasColumnType("nvarchar(1028)");

                    b.Property<int>("CircuitNumber")
                        .HasColumnType("int");

                    b.Property<Guid>("ControllerId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    // Required and limited to 8 characters. The only value declared here,
                    // 'Circuit', has 7, and any other value must fit the same limit.
                    b.Property<string>("Discriminator")
                        .IsRequired()
                        .HasMaxLength(8)
                        .HasColumnType("nvarchar(8)");

                    // Returned unchanged for each alarm row by the updated procedure, through its
                    // inner join to dbo.Circuit. That join also drops alarm rows that have no
                    // Circuit row.
                    b.Property<bool>("IsAvailable")
                        .HasColumnType("bit");

                    b.Property<string>("LastUpdatedBy")
                        .HasColumnType("nvarchar(max)");

                    b.Property<DateTimeOffset?>("LastUpdatedDate")
                        .HasColumnType("datetimeoffset");

                    // Optional GUID that the relationship below points at a controller. It is a
                    // second link from Circuit to Controller alongside ControllerId, with no
                    // inverse collection.
                    b.Property<Guid?>("LimiterDeviceId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid?>("ProcessTagId")
                        .HasColumnType("uniqueidentifier");

                    // Up to 16 characters. The view counts a circuit's alarms only when this is
                    // 'Configured' or 'comm_error', and the updated procedure returns it per row.
                    b.Property<string>("RegistrationStatus")
                        .HasColumnType("nvarchar(16)");

                    b.HasKey("CircuitId");

                    // Turns off the OUTPUT clause when EF saves Circuit rows. SQL Server rejects a
                    // plain OUTPUT on a table with enabled triggers, and the trigger declared
                    // below makes Circuit such a table.
                    b.HasAnnotation("SqlServer:UseSqlOutputClause", false);

                    // A non-unique index, so two circuits may share a CircuitName.
                    b.HasIndex(new[] { "CircuitName" }).HasDatabaseName("IX_Circuit_Name");

                    b.HasIndex(new[] { "ControllerId" }).HasDatabaseName("IX_Circuit_ControllerId");

                    // The indexes on the two optional foreign keys take EF's default names, unlike
                    // the explicitly named ones above.
                    b.HasIndex("LimiterDeviceId");

                    b.HasIndex("ProcessTagId");

                    b.ToTable("Circuit", null, t =>
                        {
                            // Declares the trigger so that EF shapes the SQL it issues on save
                            // around it. The trigger body lives in the database, not in this
                            // model.
                            t.HasTrigger("circuit_alarm_report_onCircuitTableNameUpdate");
                        });

                    // Rows saved through CircuitEF get 'Circuit' in the Discriminator column.
                    b.HasDiscriminator<string>("Discriminator").HasValue("Circuit");
                });

            // Controller table. ControllerType and NetworkDeviceId are required and PanelId is
            // optional. The relationship blocks below refuse to delete a network device that still
            // has controllers, and give a panel an inverse Controllers collection.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", b =>
                {
                    b.Property<Guid>("ControllerId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("ControllerSubType")
                        .HasColumnType("nvarchar(32)");

                    b.Property<string>("ControllerType")
                        .IsRequired()
                        .HasColumnType("nvarchar(32)");

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<bool>("IsAvailable")
                        .HasColumnType("bit");

                    b.Property<string>("LastUpdatedBy")
                        .HasColumnType("nvarchar(max)");

                    b.Property<DateTimeOffset?>("LastUpdatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("Name")
                        .HasColumnType("nvarchar(1028)");

                    b.Property<Guid>("NetworkDeviceId")
                        .HasColumnType("uniqueidentifier");

                    // Nullable. When it is NULL, the view and the procedure use the controller's
                    // own id and name in place of the panel's.
                    b.Property<Guid?>("PanelId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("RegistrationStatus")
                        .HasColumnType("nvarchar(16)");

                    b.HasKey("ControllerId");

                    // Name, NetworkDeviceId and PanelId each get a named, non-unique index.
                    b.HasIndex(new[] { "Name" }).HasDatabaseName("IX_Controller_Name");

                    b.HasIndex(new[] { "NetworkDeviceId" }).HasDatabaseName("IX_Controller_NetworkDeviceId");

                    b.HasIndex(new[] { "PanelId" }).HasDatabaseName("IX_Controller_PanelId");

                    b.ToTable("Controller", (string)null);
                });

            // DTM table with a GUID key and no other mapped columns.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.DTMEF", b =>
                {
                    b.Property<Guid>("DtmId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.HasKey("DtmId");

                    b.ToTable("DTM", (string)null);
                });

            // Device table whose key is a bigint identity Id, while DeviceId is a separate GUID
            // with a non-unique index. Several rows may therefore share one DeviceId, each bounded
            // by StartDate and EndDate.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.DeviceEF", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"), 1L, 1);

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    // The GUID that other tables match as a device id, such as LiveAlarm.DeviceId
                    // and Circuit.CircuitId in the SQL above. It is not the key of this table.
                    b.Property<Guid>("DeviceId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("DeviceType")
                        .HasColumnType("nvarchar(32)");

                    // NULL marks the open row for a DeviceId. The view and the procedure's unit
                    // CTE join only such rows, so a device whose rows are all closed drops out of
                    // both.
                    b.Property<DateTimeOffset?>("EndDate")
                        .HasColumnType("datetimeoffset");

                    // ExternalId and SerialNumber are both required, and SerialNumber is limited
                    // to 8 characters, so an insert with a longer value fails at the database.
                    b.Property<string>("ExternalId")
                        .IsRequired()
                        .HasColumnType("nvarchar(16)");

                    b.Property<string>("SerialNumber")
                        .IsRequired()
                        .HasColumnType("nvarchar(8)");

                    b.Property<DateTimeOffset>("StartDate")
                        .HasColumnType("datetimeoffset");

                    b.HasKey("Id");

                    b.HasAnnotation("SqlServer:UseSqlOutputClause", false);

                    b.HasIndex(new[] { "DeviceId" }).HasDatabaseName("IX_Device_DeviceId");

                    b.HasIndex(new[] { "ExternalId" }).HasDatabaseName("IX_Device_ExternalId");

                    // Declares circuit_alarm_report_onDeviceTableUpdate. Together with the
                    // annotation above, this keeps EF from using OUTPUT when it saves Device rows.
                    b.ToTable("Device", null, t =>
                        {
                            t.HasTrigger("circuit_alarm_report_onDeviceTableUpdate");
                        });
                });

            // Maps devices to sensors, keyed by a bigint identity. SensorId must refer to an
            // existing sensor, and deleting a sensor that is still mapped is refused, through
            // Restrict set further down. DeviceId has only an index and no relationship.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.DeviceSensorMappingEF", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"), 1L, 1);

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<Guid>("DeviceId")
                        .HasColumnType("uniqueidentifier");

                    // Nullable, with StartDate required, so a mapping can stay open-ended.
                    b.Property<DateTimeOffset?>("EndDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("LastUpdatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset?>("LastUpdatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<Guid>("SensorId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<int>("SensorIndex")
                        .HasColumnType("int");

                    b.Property<DateTimeOffset>("StartDate")
                        .HasColumnType("datetimeoffset");

                    b.HasKey("Id");

                    b.HasIndex(new[] { "DeviceId" }).HasDatabaseName("IX_DeviceSensorMapping_DeviceId");

                    b.HasIndex(new[] { "SensorId" }).HasDatabaseName("IX_DeviceSensorMapping_SensorId");

                    b.ToTable("DeviceSensorMapping", (string)null);
                });

            // DeviceSetting table. Each row holds one setting of a device at a DeviceIndex, named
            // by SettingType, with RequestedValue and CurrentValue side by side and SettingUnit
            // for the unit.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.DeviceSettingEF", b =>
                {
                    b.Property<long>("SettingId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("SettingId"), 1L, 1);

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    // Text up to 1028 characters, even for numeric settings. The view casts it to
                    // VARCHAR(50) for AlarmThreshold, and the procedure checks ISNUMERIC before
                    // treating it as a number.
                    b.Property<string>("CurrentValue")
                        .HasColumnType("nvarchar(1028)");

                    b.Property<Guid>("DeviceId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<byte>("DeviceIndex")
                        .HasColumnType("tinyint");

                    // NULL means the setting is in force. Every DeviceSetting join in the view and
                    // the procedure requires this.
                    b.Property<DateTimeOffset?>("EndDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("LastUpdatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset?>("LastUpdatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("RequestedValue")
                        .HasColumnType("nvarchar(1028)");

                    b.Property<string>("SettingType")
                        .HasColumnType("nvarchar(48)");

                    // The view exposes this as AlarmThresholdUnit. Only 'degC' and 'degF' are
                    // converted by the procedure; any other unit passes through as stored.
                    b.Property<string>("SettingUnit")
                        .HasColumnType("nvarchar(32)");

                    b.Property<DateTimeOffset>("StartDate")
                        .HasColumnType("datetimeoffset");

                    b.HasKey("SettingId");

                    // OUTPUT is off for this table because of the trigger declared below.
                    b.HasAnnotation("SqlServer:UseSqlOutputClause", false);

                    b.HasIndex(new[] { "DeviceId" }).HasDatabaseName("IX_DeviceSetting_DeviceId");

                    // EndDate and StartDate each get their own index alongside the DeviceId index.
                    b.HasIndex(new[] { "EndDate" }).HasDatabaseName("IX_DeviceSetting_EndDate");

                    b.HasIndex(new[] { "StartDate" }).HasDatabaseName("IX_DeviceSetting_StartDate");

                    b.ToTable("DeviceSetting", null, t =>
                        {
                            // Declares the CheckDeviceSettingUniqueCondition trigger that exists
                            // on the table in the database.
                            t.HasTrigger("CheckDeviceSettingUniqueCondition");
                        });
                });

            // DeviceStatus rows keyed by a bigint identity, each with a nullable DeviceId, an
            // ExternalId, a StatusType, a text Value and a StatusDate. There are no indexes beyond
            // the key.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.DeviceStatusEF", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"), 1L, 1);

                    b.Property<Guid?>("DeviceId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("ExternalId")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("StatusDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("StatusType")
                        .HasColumnType("nvarchar(48)");

                    b.Property<string>("Value")
                        .HasColumnType("nvarchar(48)");

                    b.HasKey("Id");

                    b.ToTable("DeviceStatus", (string)null);
                });

            // FirmwareInfo keyed by a bigint identity Id, with FirmwareInfoId as a separate GUID
            // under its own non-unique index. MD5Hash and SHA1Hash are stored as text of up to 48
            // characters.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.FirmwareInfoEF", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"), 1L, 1);

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("FileName")
                        .HasColumnType("nvarchar(256)");

                    b.Property<Guid>("FirmwareInfoId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("MD5Hash")
                        .HasColumnType("nvarchar(48)");

                    b.Property<string>("SHA1Hash")
                        .HasColumnType("nvarchar(48)");

                    b.Property<string>("Version")
                        .HasColumnType("nvarchar(80)");

                    b.HasKey("Id");

                    b.HasIndex(new[] { "FileName" }).HasDatabaseName("IX_FirmwareInfo_FileName");

                    b.HasIndex(new[] { "FirmwareInfoId" }).HasDatabaseName("IX_FirmwareInfo_FirmwareInfoId");

                    b.ToTable("FirmwareInfo");
                });

            // Records firmware update progress per device. Progress is a smallint and Status an
            // int, UpdateStartedDate is required, and UpdateCompletedDate is nullable. DeviceId,
            // FirmwareInfoId and VersionNumber each have a named index, but no relationships are
            // configured for them.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.FirmwareUpdateProgressEF", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"), 1L, 1);

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<Guid>("DeviceId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid>("FirmwareInfoId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("LastUpdatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset?>("LastUpdatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<short>("Progress")
                        .HasColumnType("smallint");

                    b.Property<int>("Status")
                        .HasColumnType("int");

                    b.Property<DateTimeOffset?>("UpdateCompletedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<DateTimeOffset>("UpdateStartedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("VersionNumber")
                        .HasColumnType("nvarchar(80)");

                    b.HasKey("Id");

                    b.HasIndex(new[] { "DeviceId" }).HasDatabaseName("IX_FirmwareUpdateProgress_DeviceId");

                    b.HasIndex(new[] { "FirmwareInfoId" }).HasDatabaseName("IX_FirmwareUpdateProgress_FirmwareInfoId");

                    b.HasIndex(new[] { "VersionNumber" }).HasDatabaseName("IX_FirmwareUpdateProgress_VersionNumber");

                    b.ToTable("FirmwareUpdateProgress");
                });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.GenesisDuoPanelEF", b =>
                {
                    b.HasBaseType("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF");

                    b.HasDiscriminator().HasValue("GenesisDuoPanel");
                });

            // A Panel row loads as this type only when its Discriminator matches this exact value.
            // At 17 characters, it fits the 21-character column.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.GenesisPanel485EF", b =>
                {
                    b.HasBaseType("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF");

                    b.HasDiscriminator().HasValue("GenesisPanel485EF");
                });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.GenesisPanelEF", b =>
                {
                    b.HasBaseType("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF");

                    // Exists only on this subtype. Under table-per-hierarchy it is a column of the
                    // Panel table that stays NULL for every other panel type.
                    b.Property<string>("ExternalId")
                        .HasColumnType("nvarchar(16)");

                    b.HasDiscriminator().HasValue("GenesisPanel");
                });

            // Iso rows tie a file path, a name and a thumbnail path to a DeviceId through a named
            // index. No foreign key is declared.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.IsoEF", b =>
                {
                    b.Property<long>("IsoId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("IsoId"), 1L, 1);

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<Guid>("DeviceId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("IsoFilePath")
                        .HasColumnType("nvarchar(1028)");

                    b.Property<string>("IsoName")
                        .HasColumnType("nvarchar(1028)");

                    b.Property<string>("IsoThumbnailPath")
                        .HasColumnType("nvarchar(1028)");

                    b.HasKey("IsoId");

                    b.HasIndex(new[] { "DeviceId" }).HasDatabaseName("IX_Iso_DeviceId");

                    b.ToTable("Iso", (string)null);
                });

            // LiveAlarm rows keyed by a bigint identity. The view starts from this table and
            // ignores rows whose AlarmState is 'Normal' or whose AlarmType is 'None'.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.LiveAlarmEF", b =>
                {
                    b.Property<long>("LiveAlarmId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("LiveAlarmId"), 1L, 1);

                    b.Property<string>("AlarmState")
                        .HasColumnType("nvarchar(48)");

                    b.Property<string>("AlarmType")
                        .HasColumnType("nvarchar(48)");

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    // The view matches this against Circuit.CircuitId, so only alarms on circuits
                    // appear there.
                    b.Property<Guid>("DeviceId")
                        .HasColumnType("uniqueidentifier");

                    // A tinyint, from 0 to 255. The procedure matches it against
                    // CircuitAlarmReport.DeviceIndex when it picks the latest report.
                    b.Property<byte>("DeviceIndex")
                        .HasColumnType("tinyint");

                    b.Property<DateTimeOffset>("EventDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("LastUpdatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset?>("LastUpdatedDate")
                        .HasColumnType("datetimeoffset");

                    b.HasKey("LiveAlarmId");

                    b.HasAnnotation("SqlServer:UseSqlOutputClause", false);

                    // Declares two triggers, one for insert and one for update, which is why
                    // UseSqlOutputClause is off above. Inserts and updates made through EF fire
                    // them in the database.
                    b.ToTable("LiveAlarm", null, t =>
                        {
                            t.HasTrigger("circuit_alarm_report_onInsert");

                            t.HasTrigger("circuit_alarm_report_onUpdate");
                        });
                });

            // LiveReading rows hold a float Value and a text Unit per device, index and
            // ReadingType. The procedure reads 'Temperature' and 'Current' at index 0.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.LiveReadingEF", b =>
                {
                    b.Property<long>("LiveReadingId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("LiveReadingId"), 1L, 1);

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<Guid>("DeviceId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<byte>("DeviceIndex")
                        .HasColumnType("tinyint");

                    b.Property<string>("LastUpdatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset?>("LastUpdatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<DateTimeOffset>("OccurredAt")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("ReadingType")
                        .HasColumnType("nvarchar(48)");

                    b.Property<string>("Unit")
                        .HasColumnType("nvarchar(32)");

                    // A float. The procedure rounds it to one decimal before any conversion, so
                    // 21.46 becomes 21.5.
                    b.Property<double>("Value")
                        .HasColumnType("float");

                    b.HasKey("LiveReadingId");

                    b.ToTable("LiveReading", (string)null);
                });

            // Uses an int identity key, unlike the bigint keys elsewhere. Its other columns match
            // SystemAlert, plus LastUpdatedBy and LastUpdatedDate.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.LiveSystemAlertEF", b =>
                {
                    b.Property<int>("LiveSystemAlertId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("LiveSystemAlertId"), 1L, 1);

                    b.Property<string>("AssociatedItem")
                        .HasColumnType("nvarchar(1024)");

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("LastUpdatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset?>("LastUpdatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<DateTimeOffset>("OccurredAt")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("SystemAlertSeverity")
                        .HasColumnType("nvarchar(48)");

                    b.Property<string>("SystemAlertState")
                        .HasColumnType("nvarchar(48)");

                    b.Property<string>("SystemAlertType")
                        .HasColumnType("nvarchar(48)");

                    b.HasKey("LiveSystemAlertId");

                    b.ToTable("LiveSystemAlert", (string)null);
                });

            // Location table with a GUID key that EF fills on insert and a nullable TerminateDate.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.LocationEF", b =>
                {
                    b.Property<Guid>("LocationId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("LastUpdatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset?>("LastUpdatedDate")
                        .HasColumnType("datetimeoffset");

                    // Required. With the unique index below, inserting a second location under an
                    // existing name fails with a duplicate-key error.
                    b.Property<string>("Name")
                        .IsRequired()
                        .HasColumnType("nvarchar(1028)");

                    b.Property<DateTimeOffset?>("TerminateDate")
                        .HasColumnType("datetimeoffset");

                    b.HasKey("LocationId");

                    b.HasIndex(new[] { "Name" })
                        .IsUnique();

                    b.ToTable("Location", (string)null);
                });

            // Message rows keyed by a bigint identity, with an unbounded text payload in Data and
            // sender, receiver and timing columns. There are no indexes beyond the key.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.MessageEF", b =>
                {
                    b.Property<long>("MessageId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("MessageId"), 1L, 1);

                    b.Property<string>("BonefishSerialNumber")
                        .HasColumnType("nvarchar(8)");

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("Data")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("ExternalId")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("ReceivedAt")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("ReceivedBy")
                        .HasColumnType("nvarchar(32)");

                    b.Property<DateTimeOffset>("SentAt")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("SentBy")
                        .HasColumnType("nvarchar(32)");

                    b.Property<string>("SentTo")
                        .HasColumnType("nvarchar(16)");

                    b.Property<string>("Subject")
                        .HasColumnType("nvarchar(256)");

                    b.HasKey("MessageId");

                    b.ToTable("Message", (string)null);
                });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NGC30PanelEF", b =>
                {
                    b.HasBaseType("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF");

                    b.HasDiscriminator().HasValue("NGC30Panel");
                });

            // Another Panel subtype that differs only in its discriminator value.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NGC40PanelEF", b =>
                {
                    b.HasBaseType("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF");

                    b.HasDiscriminator().HasValue("NGC40Panel");
                });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NVentPanelEF", b =>
                {
                    b.HasBaseType("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF");

                    b.HasDiscriminator().HasValue("NVentPanel");
                });

            // NetworkDevice rows with a required DeviceType and an optional LocationId. The view
            // links controllers to locations through this table.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NetworkDeviceEF", b =>
                {
                    b.Property<Guid>("NetworkDeviceId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("DeviceType")
                        .IsRequired()
                        .HasColumnType("nvarchar(32)");

                    b.Property<DateTimeOffset?>("FirmwareDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("FirmwareVersion")
                        .HasColumnType("nvarchar(1028)");

                    b.Property<bool>("IsAvailable")
                        .HasColumnType("bit");

                    b.Property<string>("LastUpdatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset?>("LastUpdatedDate")
                        .HasColumnType("datetimeoffset");

                    // Nullable. A NULL here keeps every alarm on circuits under this device out of
                    // vwCurrentAlarms, because the view inner-joins Location.
                    b.Property<Guid?>("LocationId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("Name")
                        .HasColumnType("nvarchar(1028)");

                    b.HasKey("NetworkDeviceId");

                    b.HasIndex(new[] { "LocationId" });

                    b.ToTable("NetworkDevice", (string)null);
                });

            // Notes are attached to a device by DeviceId, under a named index. The procedure keeps
            // only the note with the latest LastUpdatedDate per device. SQL Server sorts NULL
            // lowest, so a note without a date wins only when no note of that device has one.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NotesEF", b =>
                {
                    b.Property<long>("NoteId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("NoteId"), 1L, 1);

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<Guid>("DeviceId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("LastUpdatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset?>("LastUpdatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("NoteText")
                        .HasColumnType("nvarchar(max)");

                    b.HasKey("NoteId");

                    b.HasIndex(new[] { "DeviceId" }).HasDatabaseName("IX_Notes_DeviceId");

                    b.ToTable("Notes", (string)null);
                });

            // Root of the panel hierarchy. Every panel subtype above shares this Panel table, and
            // the Discriminator column records which type each row is.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF", b =>
                {
                    b.Property<Guid>("PanelId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    // Required and limited to 21 characters. Every discriminator value configured
                    // in this model fits.
                    b.Property<string>("Discriminator")
                        .IsRequired()
                        .HasMaxLength(21)
                        .HasColumnType("nvarchar(21)");

                    b.Property<string>("Name")
                        .HasColumnType("nvarchar(1028)");

                    b.Property<Guid?>("NetworkDeviceId")
                        .HasColumnType("uniqueidentifier");

                    b.HasKey("PanelId");

                    b.HasIndex(new[] { "NetworkDeviceId" });

                    b.ToTable("Panel", (string)null);

                    // Rows of the base type itself carry 'Panel'.
                    b.HasDiscriminator<string>("Discriminator").HasValue("Panel");

                    // Selects table-per-hierarchy mapping explicitly, so every subtype is stored
                    // in this one table rather than in a table of its own.
                    b.UseTphMappingStrategy();
                });

            // ProcessTag table with a GUID key and a nullable TerminateDate. Circuits point at it
            // through the optional ProcessTagId.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ProcessTagEF", b =>
                {
                    b.Property<Guid>("ProcessTagId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("LastUpdatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset?>("LastUpdatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasColumnType("nvarchar(1028)");

                    b.Property<DateTimeOffset?>("TerminateDate")
                        .HasColumnType("datetimeoffset");

                    b.HasKey("ProcessTagId");

                    // Unique, so two process tags cannot share a Name.
                    b.HasIndex(new[] { "Name" })
                        .IsUnique();

                    b.ToTable("ProcessTag", (string)null);
                });

            // Reading rows keyed by a bigint identity, with ReadingType and Unit as text. There is
            // no index beyond the key.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ReadingEF", b =>
                {
                    b.Property<long>("ReadingId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("ReadingId"), 1L, 1);

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<byte>("DeviceIndex")
                        .HasColumnType("tinyint");

                    b.Property<string>("ExternalId")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("OccurredAt")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("ReadingType")
                        .HasColumnType("nvarchar(48)");

                    b.Property<string>("Unit")
                        .HasColumnType("nvarchar(32)");

                    b.Property<double>("Value")
                        .HasColumnType("float");

                    b.HasKey("ReadingId");

                    b.ToTable("Reading", (string)null);
                });

            // ReadingHistory stores ExternalId as a bigint and ReadingType and Unit as tinyint
            // codes, unlike the text columns of Reading.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ReadingHistoryEF", b =>
                {
                    b.Property<long>("ReadingId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("ReadingId"), 1L, 1);

                    b.Property<byte>("DeviceIndex")
                        .HasColumnType("tinyint");

                    b.Property<long>("ExternalId")
                        .HasColumnType("bigint");

                    b.Property<DateTimeOffset>("OccurredAt")
                        .HasColumnType("datetimeoffset");

                    // A tinyint code from 0 to 255. The model gives no mapping from code to
                    // meaning.
                    b.Property<byte>("ReadingType")
                        .HasColumnType("tinyint");

                    b.Property<double>("ReadingValue")
                        .HasColumnType("float");

                    b.Property<byte>("Unit")
                        .HasColumnType("tinyint");

                    b.HasKey("ReadingId");

                    // Composite index ordered ExternalId, ReadingType, DeviceIndex, OccurredAt. A
                    // lookup for one device, type and index can therefore seek to those rows and
                    // then range over time.
                    b.HasIndex(new[] { "ExternalId", "ReadingType", "DeviceIndex", "OccurredAt" }).HasDatabaseName("IX_ReadingHistory_ExternalId_ReadingType_DeviceIndex_OccurredAt");

                    // Calling HasIndex on the same four columns again returns the index defined
                    // above rather than adding a second one. The call attaches ReadingValue and
                    // Unit as included columns, so such a lookup gets its values without reading
                    // the table rows.
                    SqlServerIndexBuilderExtensions.IncludeProperties(b.HasIndex(new[] { "ExternalId", "ReadingType", "DeviceIndex", "OccurredAt" }), new[] { "ReadingValue", "Unit" });

                    b.ToTable("ReadingHistory", (string)null);
                });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.RtdPodEF", b =>
                {
                    b.HasBaseType("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF");

                    b.HasDiscriminator().HasValue("RtdPod");
                });

            // Sensor rows with a GUID key. SensorName and SensorType are required, and
            // RegistrationStatus allows 32 characters here against 16 on Circuit and Controller.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.SensorEF", b =>
                {
                    b.Property<Guid>("SensorId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<bool>("IsAvailable")
                        .HasColumnType("bit");

                    b.Property<string>("LastUpdatedBy")
                        .HasColumnType("nvarchar(max)");

                    b.Property<DateTimeOffset?>("LastUpdatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("RegistrationStatus")
                        .HasColumnType("nvarchar(32)");

                    b.Property<string>("SensorName")
                        .IsRequired()
                        .HasColumnType("nvarchar(1028)");

                    b.Property<string>("SensorType")
                        .IsRequired()
                        .HasColumnType("nvarchar(32)");

                    b.HasKey("SensorId");

                    b.ToTable("Sensor", (string)null);
                });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.SteamPanelEF", b =>
                {
                    b.HasBaseType("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF");

                    b.HasDiscriminator().HasValue("SteamPanel");
                });

            // SystemAlert rows keyed by a bigint identity. Type, state and severity are stored as
            // text of up to 48 characters, and AssociatedItem names what the alert concerns.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.SystemAlertEF", b =>
                {
                    b.Property<long>("SystemAlertId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("SystemAlertId"), 1L, 1);

                    b.Property<string>("AssociatedItem")
                        .HasColumnType("nvarchar(1024)");

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<DateTimeOffset>("OccurredAt")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("SystemAlertSeverity")
                        .HasColumnType("nvarchar(48)");

                    b.Property<string>("SystemAlertState")
                        .HasColumnType("nvarchar(48)");

                    b.Property<string>("SystemAlertType")
                        .HasColumnType("nvarchar(48)");

                    b.HasKey("SystemAlertId");

                    b.ToTable("SystemAlert", (string)null);
                });

            // SystemSnapshot keyed by a GUID that EF fills on insert. Icon is unbounded text and
            // Timestamp is required.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.SystemSnapshotEF", b =>
                {
                    b.Property<Guid>("SnapshotId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("Color")
                        .HasColumnType("nvarchar(32)");

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("Icon")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("LastUpdatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset?>("LastUpdatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("SnapshotName")
                        .HasColumnType("nvarchar(1028)");

                    b.Property<DateTimeOffset>("Timestamp")
                        .HasColumnType("datetimeoffset");

                    b.HasKey("SnapshotId");

                    b.ToTable("SystemSnapshot", (string)null);
                });

            // Relationship pass for Circuit, placed after every entity has been declared.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.CircuitEF", b =>
                {
                    // Required link to the owning controller, with Controller.Circuits as its
                    // inverse. Restrict makes deleting a controller that still has circuits fail
                    // instead of removing them.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", "Controller")
                        .WithMany("Circuits")
                        .HasForeignKey("ControllerId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    // Optional second link to a controller, with no inverse collection. A NULL
                    // LimiterDeviceId means there is none.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", "LimiterDevice")
                        .WithMany()
                        .HasForeignKey("LimiterDeviceId");

                    // Optional link to a process tag; many circuits may share one tag.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ProcessTagEF", "ProcessTag")
                        .WithMany()
                        .HasForeignKey("ProcessTagId");

                    // Registers the three reference navigations on CircuitEF, so EF tracks and
                    // loads them.
                    b.Navigation("Controller");

                    b.Navigation("LimiterDevice");

                    b.Navigation("ProcessTag");
                });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", b =>
                {
                    // Required link to the network device. Restrict refuses to delete a network
                    // device that still has controllers.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NetworkDeviceEF", "NetworkDevice")
                        .WithMany()
                        .HasForeignKey("NetworkDeviceId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    // Optional panel link, with Panel.Controllers as its inverse. This is the
                    // PanelId that the view replaces with the controller when it is NULL.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF", "Panel")
                        .WithMany("Controllers")
                        .HasForeignKey("PanelId");

                    b.Navigation("NetworkDevice");

                    b.Navigation("Panel");
                });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.DeviceSensorMappingEF", b =>
                {
                    // Required sensor link with Restrict, so a sensor cannot be deleted while
                    // mappings still refer to it.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.SensorEF", "Sensor")
                        .WithMany()
                        .HasForeignKey("SensorId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.Navigation("Sensor");
                });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NetworkDeviceEF", b =>
                {
                    // Optional location link. The view's inner join to Location needs it set for a
                    // device's alarms to appear.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.LocationEF", "Location")
                        .WithMany()
                        .HasForeignKey("LocationId");

                    b.Navigation("Location");
                });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF", b =>
                {
                    // Optional link from a panel to a network device, separate from the
                    // controller's own NetworkDeviceId.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NetworkDeviceEF", "NetworkDevice")
                        .WithMany()
                        .HasForeignKey("NetworkDeviceId");

                    b.Navigation("NetworkDevice");
                });

            // Inverse collection for the required Circuit-to-Controller link configured above.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", b =>
                {
                    b.Navigation("Circuits");
                });

            // Inverse collection, filled from Controller.PanelId.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF", b =>
                {
                    b.Navigation("Controllers");
                });
#pragma warning restore 612, 618
        }
    }
}
