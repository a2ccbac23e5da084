using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Migrations
{
    /// <summary>
    /// Re-creates a procedure that an earlier migration left faulty, because an applied migration
    /// never runs again. The Up body is the latest body (AddSerialNumberSettingTo_procGetSiteOverview)
    /// with only the faulty lines changed; Down puts that latest body back.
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

        private const string SqlDownSiteOverviewProc = @"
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

        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.Sql(SqlUpSiteOverviewProc);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.Sql(SqlDownSiteOverviewProc);
        }
    }
}
