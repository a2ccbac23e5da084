/*
 * Replaces the SQL Server stored procedure procGetSiteOverview. Up first runs Down to drop any
 * existing copy, then creates the procedure anew, while Down only drops it. The procedure returns
 * one row per circuit, with its panel, a communication-error flag, alarm counts by state, disabled
 * and lockout flags, and the live temperature reading at device index 0.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Migrations
{
    /// <inheritdoc />
    public partial class AddGetSiteOverview_storedprocedure : Migration
    {
        /// <summary>
        /// The sys.objects check for type P or PC skips the drop when the procedure is absent, so
        /// Down also runs on a database where it was never created.
        /// </summary>
        private const string SqlDropProc =
            @"
IF EXISTS (SELECT 1 FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[procGetSiteOverview]') AND type IN (N'P', N'PC'))
BEGIN
    DROP PROCEDURE [dbo].[procGetSiteOverview];
END
GO";

        /// <summary>
        /// For each device, alarm type and index, circuitAlarms keeps the highest LiveAlarm state,
        /// ranked Active 3, Acknowledging/Clearing/Pending 2 and Acknowledged 1; for example, rows
        /// Acknowledged and Active give MAX 3, counted once as Active. circuitAlarmCounts forces
        /// all three counts to 0 when PowerState starts with 'Disabled'. In the final select,
        /// PanelId falls back to ControllerId, and CommError is IsAvailable XOR 1. Circuits missing
        /// from vwActiveCircuits drop out through the inner joins to settings and
        /// circuitAlarmCounts.
        /// </summary>
        private const string SqlCreateProc =
            @"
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
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Dropping first keeps CREATE PROCEDURE from failing when a copy already exists, so
            // this step can be rerun.
            Down(migrationBuilder);

            // EF Core's SQL Server generator splits this text on GO lines, and CREATE PROCEDURE
            // must begin its own batch.
            migrationBuilder.Sql(SqlCreateProc);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down removes the procedure outright and does not restore any earlier definition.
            migrationBuilder.Sql(SqlDropProc);
        }
    }
}
