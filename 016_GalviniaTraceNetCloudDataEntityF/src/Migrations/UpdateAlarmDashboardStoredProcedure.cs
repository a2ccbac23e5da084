/*
 * Replaces the SQL Server stored procedure procGetActiveAlarms, which feeds the alarms dashboard,
 * with a definition that returns each circuit's latest temperature reading and latest current
 * reading in separate columns. Up and Down each run the shared drop script and then a complete
 * CREATE PROCEDURE script, so either direction works whether or not the procedure already exists.
 * The scripts are string constants passed unchanged to MigrationBuilder.Sql, which splits SQL
 * Server batches on the GO lines.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Migrations
{
    public partial class UpdateAlarmDashboardStoredProcedure : Migration
    {
        /// <summary>
        /// The existence check covers both T-SQL (P) and CLR (PC) procedures. When the procedure is
        /// absent the drop is skipped instead of failing, and when it is present it is removed so
        /// the following CREATE PROCEDURE does not fail.
        /// </summary>
        private const string SqlDropProc =
@"
IF EXISTS (SELECT 1 FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[procGetActiveAlarms]') AND type IN (N'P', N'PC'))
BEGIN
    DROP PROCEDURE [dbo].[procGetActiveAlarms];
END
GO";
        /// <summary>
        /// The note CTE numbers each device's notes newest first by LastUpdatedDate, and the
        /// Freshness = 1 join keeps one note per circuit. LiveReading is joined twice at
        /// DeviceIndex 0, once for Temperature and once for Current, so each type gets its own
        /// column group. OUTER APPLY picks the non-terminated CircuitAlarmReport row with the
        /// highest Id for the same circuit, device index and alarm type. The final WHERE tests
        /// ca.AlarmState, so a circuit with no vwCurrentAlarms row gets NULL there and is dropped,
        /// along with every row in state Normal.
        /// </summary>
        private const string SqlCreateNewProc = @"
-- =============================================
-- Author:		Jordan Reese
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
    WITH note AS (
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
        ca.[AlarmThreshold],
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
        liveTemp.Value AS [LastTemperatureValue],
        liveTemp.Unit AS [LastTemperatureUnit],
	    liveTemp.LastUpdatedDate AS [LastTemperatureOccurred],
        liveCurr.Value AS [LastCurrentValue],
        liveCurr.Unit AS [LastCurrentUnit],
	    liveCurr.LastUpdatedDate AS [LastCurrentOccurred]
    FROM
        dbo.vwCircuitDetails ac
		LEFT JOIN dbo.Panel panel ON panel.PanelId = ac.PanelId
        LEFT JOIN dbo.vwCurrentAlarms ca ON ca.CircuitId = ac.CircuitId
        LEFT JOIN note n ON n.DeviceId = ac.CircuitId AND n.Freshness = 1
        LEFT JOIN dbo.LiveReading liveTemp ON liveTemp.DeviceId = ac.CircuitId AND liveTemp.ReadingType = 'Temperature' AND liveTemp.DeviceIndex = 0
        LEFT JOIN dbo.LiveReading liveCurr ON liveCurr.DeviceId = ac.CircuitId AND liveCurr.ReadingType = 'Current' AND liveCurr.DeviceIndex = 0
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
        /// Definition that Down restores. RecentReadings keeps only Temperature readings at
        /// DeviceIndex 0 and ranks them per device newest first, so rn = 1 yields at most one
        /// reading per circuit, exposed as the LastReading columns plus ReadingType. The notes
        /// join, alarm report lookup and AlarmState filter match SqlCreateNewProc.
        /// </summary>
        private const string SqlCreateOldProc = @"
-- =============================================
-- Author:		Jordan Reese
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
    WITH RecentReadings AS (
        SELECT 
            lr.DeviceId,
            lr.Value,
            lr.Unit,
            lr.LastUpdatedDate,
            lr.ReadingType,
            ROW_NUMBER() OVER(PARTITION BY lr.DeviceId ORDER BY lr.LastUpdatedDate DESC) AS rn
        FROM dbo.LiveReading lr
        WHERE lr.ReadingType = 'Temperature' AND lr.DeviceIndex = 0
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
        ca.[AlarmThreshold],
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
        lr.Value AS [LastReadingValue],
        lr.Unit AS [LastReadingUnit],
	    lr.LastUpdatedDate AS [LastReadingOccurred],
	    lr.ReadingType
    FROM
        dbo.vwCircuitDetails ac
		LEFT JOIN dbo.Panel panel ON panel.PanelId = ac.PanelId
        LEFT JOIN dbo.vwCurrentAlarms ca ON ca.CircuitId = ac.CircuitId
        LEFT JOIN note n ON n.DeviceId = ac.CircuitId AND n.Freshness = 1
        LEFT JOIN RecentReadings lr ON lr.DeviceId = ac.CircuitId AND lr.rn = 1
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
        /// Installs the two-reading definition.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Must run before the create script, since CREATE PROCEDURE fails when the name is
            // already taken.
            migrationBuilder.Sql(SqlDropProc);
            // Creates the procedure with separate temperature and current columns.
            migrationBuilder.Sql(SqlCreateNewProc);
        }

        /// <summary>
        /// Reverts to the single-reading definition, in the same drop-then-create order as Up.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Reuses the drop script, which is harmless if the procedure is already gone.
            migrationBuilder.Sql(SqlDropProc);
            // Recreates the procedure that returns only the most recent temperature reading per
            // circuit.
            migrationBuilder.Sql(SqlCreateOldProc);
        }
    }
}
