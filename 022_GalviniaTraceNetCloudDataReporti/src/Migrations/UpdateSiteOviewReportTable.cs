/*
 * Installs SQL Server code that keeps the rpt.SiteOverviewReport table in step with the LiveAlarm
 * table. Up runs four scripts: one creates a procedure that rebuilds the report for every panel or
 * for a single panel, one creates a procedure that rewrites the row of a single circuit, and two
 * create triggers that call the per-circuit procedure whenever LiveAlarm rows are inserted or
 * updated. Each script drops its object first if it exists, so running it again replaces the
 * object. Down runs a single script that drops all four objects.
 */
using Microsoft.EntityFrameworkCore.Migrations;

namespace Galvinia.TraceNetCloud.Data.Reporting.Migrations
{
    public partial class UpdateSiteOviewReportTable : Migration
    {
        /// <summary>
        /// Each drop is guarded by OBJECT_ID, so rollback still succeeds when an object is absent.
        /// It only drops, so after Down the database has neither triggers nor procedures. The GO
        /// lines split the script into separate batches.
        /// </summary>
        private const string _rollbackScript = @"
IF OBJECT_ID('dbo.[circuit_siteOverview_report_onInsert]') IS NOT NULL
BEGIN
	DROP TRIGGER [dbo].[circuit_siteOverview_report_onInsert];
END;
GO

IF OBJECT_ID('dbo.[circuit_siteOverview_report_onUpdate]') IS NOT NULL
BEGIN
	DROP TRIGGER [dbo].[circuit_siteOverview_report_onUpdate];
END;
GO

IF OBJECT_ID('dbo.[proc_SiteOverview]') IS NOT NULL
BEGIN
	DROP PROCEDURE [dbo].[proc_SiteOverview];
END;
GO

IF OBJECT_ID('dbo.[proc_CircuitRefreshSiteOverview]') IS NOT NULL
BEGIN
	DROP PROCEDURE [dbo].[proc_CircuitRefreshSiteOverview];
END;
GO
		";

        /// <summary>
        /// After an insert into LiveAlarm, each DeviceId in the inserted rows is passed to
        /// proc_CircuitRefreshSiteOverview as the circuit id. DISTINCT makes one statement that
        /// inserts three rows for the same device refresh it once. The GO lines are needed because
        /// CREATE TRIGGER must be the first statement in its batch.
        /// </summary>
        private const string _siteOviewviewInsertTrigger = @"
            IF OBJECT_ID('dbo.[circuit_siteOverview_report_onInsert]') IS NOT NULL
BEGIN
	DROP TRIGGER [dbo].[circuit_siteOverview_report_onInsert];
END;
GO

CREATE trigger [dbo].[circuit_siteOverview_report_onInsert] 
on [dbo].[LiveAlarm]  
after insert 
as 
begin
	set nocount on;

	declare @deviceId uniqueidentifier, @alarmType varchar(50), @alarmState varchar(50), @eventDate datetime, @createdBy varchar(50), @DeviceIndex int,
			@activeCount int = 0, @ackingCount int = 0, @clearingCount int = 0, @ackedCount int = 0

	-- Every device of the statement's rows: a statement may write several LiveAlarm rows.
	declare alarmDevices cursor local fast_forward for select distinct DeviceId from inserted
	open alarmDevices
	fetch next from alarmDevices into @deviceId

	while @@fetch_status = 0
	begin
		exec dbo.proc_CircuitRefreshSiteOverview @deviceId
		fetch next from alarmDevices into @deviceId
	end

	close alarmDevices
	deallocate alarmDevices
end
GO

ALTER TABLE [dbo].[LiveAlarm] ENABLE TRIGGER [circuit_siteOverview_report_onInsert]
GO

        ";


        /// <summary>
        /// This mirrors the insert trigger. An update to existing LiveAlarm rows refreshes the
        /// report rows of each DeviceId read from inserted.
        /// </summary>
        private const string _siteOverviewUpdateTrigger = @"
IF OBJECT_ID('dbo.[circuit_siteOverview_report_onUpdate]') IS NOT NULL
BEGIN
	DROP TRIGGER [dbo].[circuit_siteOverview_report_onUpdate];
END;
GO

CREATE trigger [dbo].[circuit_siteOverview_report_onUpdate] 
on [dbo].[LiveAlarm]  
after update 
as 
begin
	set nocount on;

	declare @deviceId uniqueidentifier, @alarmType varchar(50), @alarmState varchar(50), @eventDate datetime, @createdBy varchar(50), @DeviceIndex int,
			@activeCount int = 0, @ackingCount int = 0, @clearingCount int = 0, @ackedCount int = 0

	-- Every device of the statement's rows: a statement may write several LiveAlarm rows.
	declare alarmDevices cursor local fast_forward for select distinct DeviceId from inserted
	open alarmDevices
	fetch next from alarmDevices into @deviceId

	while @@fetch_status = 0
	begin
		exec dbo.proc_CircuitRefreshSiteOverview @deviceId
		fetch next from alarmDevices into @deviceId
	end

	close alarmDevices
	deallocate alarmDevices
end
GO

ALTER TABLE [dbo].[LiveAlarm] ENABLE TRIGGER [circuit_siteOverview_report_onUpdate]
GO
		";


        private const string _siteOverviewProcedure = @"
		IF OBJECT_ID('dbo.[proc_SiteOverview]') IS NOT NULL
BEGIN
	DROP PROCEDURE [dbo].[proc_SiteOverview];
END;
GO

CREATE PROCEDURE [dbo].[proc_SiteOverview] @panelId uniqueidentifier	
AS
BEGIN	
	SET NOCOUNT ON;

	if (@panelId is null)
		truncate table rpt.SiteOverviewReport;
	else
		delete from rpt.SiteOverviewReport where PanelId = @panelId;

DECLARE @activeCircuits TABLE (
	CircuitId uniqueidentifier,
	ExternalId nvarchar(16),
	ControllerId uniqueidentifier,
	PanelId uniqueidentifier,
	BridgeId uniqueidentifier,
	PanelName nvarchar(1028),
	ProcessTagId uniqueidentifier,
	CircuitName nvarchar(1028),
	CircuitNumber int,
	IsAvailable bit)
INSERT INTO @activeCircuits
	SELECT
		circuitDevice.DeviceId,
		circuitDevice.ExternalId,
		circuit.ControllerId,
		ISNULL(panel.PanelId, controller.ControllerId) PanelId,
		controller.NetworkDeviceId,
		ISNULL(panel.[Name], controller.[Name]),
		circuit.ProcessTagId,
		circuit.CircuitName,
		circuit.CircuitNumber,
		circuit.IsAvailable
	FROM
		Circuit circuit JOIN Device circuitDevice ON CircuitId = circuitDevice.DeviceId AND circuitDevice.EndDate IS NULL 
		JOIN Controller controller ON controller.ControllerId = circuit.ControllerId JOIN Device controllerDevice ON controllerDevice.DeviceId = controller.ControllerId AND controllerDevice.EndDate IS NULL
		LEFT JOIN dbo.Panel panel ON panel.PanelId = controller.PanelId
	WHERE
		circuit.RegistrationStatus = 'Configured' AND (@panelId IS NULL OR ISNULL(panel.PanelId, controller.ControllerId) = @panelId)
	
;WITH circuitAlarms AS (
	SELECT DISTINCT
		CircuitId,
		AlarmType,
		CASE
			WHEN avt.AlarmValue = 1 THEN 'Acknowledged'
			WHEN avt.AlarmValue = 2 THEN 'Pending'
			WHEN avt.AlarmValue = 3 THEN 'Active'
			ELSE 'Normal'
		END AS AlarmState
	FROM (
		SELECT DISTINCT CircuitId, AlarmType, MAX(AlarmValue) AS AlarmValue
		FROM(
			SELECT 
				circuit.CircuitId, alarm.AlarmType, alarm.AlarmState,
				CASE 
					WHEN alarm.AlarmState = 'Acknowledged' THEN 1
					WHEN alarm.AlarmState = 'Acknowledging' OR alarm.AlarmState = 'Clearing' THEN 2
					WHEN alarm.AlarmState = 'Active' THEN 3
					ELSE 0
				END AS AlarmValue
			FROM
				LiveAlarm alarm
				JOIN @activeCircuits circuit ON circuit.CircuitId = alarm.DeviceId
			) alarmValuesTable
			GROUP BY CircuitId, AlarmType
		) avt
)
, circuitAlarmCounts AS (
	SELECT
		CircuitId,
		ISNULL(Active, 0) NumberOfActiveAlarms,
		ISNULL(Pending, 0) NumberOfPendingAlarms,
		ISNULL(Acknowledged, 0) NumberOfAcknowledgedAlarms
	FROM  
		(SELECT ac.CircuitId, ca.AlarmState, AlarmType FROM circuitAlarms ca JOIN @activeCircuits ac ON ac.CircuitId = ca.CircuitId) AS SourceTable  
		PIVOT (COUNT(AlarmType) FOR AlarmState IN (Active, Pending, Acknowledged)) AS PivotTable
)

insert into rpt.SiteOverviewReport(PanelId, PanelName, CircuitId, ExternalId, CircuitNumber, CircuitName, CommError, LocationName, ProcessTagName,
								NumberOfActiveAlarms, NumberOfPendingAlarms, NumberOfAcknowledgedAlarms, IsDisabled, LockoutTagOut)

SELECT
	circuit.PanelId, circuit.PanelName
	,circuit.CircuitId, circuit.ExternalId, circuit.CircuitNumber, circuit.CircuitName, CAST(circuit.IsAvailable ^ 1 AS bit) AS CommError
	,[location].[Name] AS LocationName, processtag.[Name] AS ProcessTagName
	,ISNULL(alarmCounts.NumberOfActiveAlarms, 0) AS NumberOfActiveAlarms
	,ISNULL(alarmCounts.NumberOfPendingAlarms, 0) AS NumberOfPendingAlarms
	,ISNULL(alarmCounts.NumberOfAcknowledgedAlarms, 0) AS NumberOfAcknowledgedAlarms
	,CASE
		WHEN powerState.CurrentValue = 'Disabled' THEN 1
		ELSE 0
	END AS IsDisabled
	,CASE
		WHEN lotoSetting.CurrentValue IN ('true', 'On') THEN 1
		ELSE 0
	END AS LockoutTagOut
FROM
	@activeCircuits circuit
	
	LEFT JOIN circuitAlarmCounts alarmCounts ON alarmCounts.CircuitId = circuit.CircuitId
	LEFT JOIN NetworkDevice networkdevice ON networkdevice.NetworkDeviceId = circuit.BridgeId
	LEFT JOIN ProcessTag processtag ON processtag.ProcessTagId = circuit.ProcessTagId
	LEFT JOIN DeviceSetting powerState ON powerState.DeviceId = circuit.CircuitId 
		AND powerState.SettingType = 'PowerState' 
		AND powerState.EndDate Is Null
	LEFT JOIN DeviceSetting lotoSetting ON lotoSetting.DeviceId = circuit.CircuitId 
		AND lotoSetting.SettingType = 'LockoutTagOut' 
		AND lotoSetting.EndDate Is Null
	LEFT JOIN [Location] [location] ON [location].LocationId = networkdevice.LocationId
ORDER BY
    PanelName, ExternalId

END

";


        /// <summary>
        /// Refreshes the report row of one circuit by deleting it and then inserting a fresh one.
        /// Counts are of LiveAlarm rows per state, not of distinct alarm types. Pending is
        /// Acknowledging plus Clearing, so 2 Active, 1 Acknowledging and 1 Clearing give 2, 2 and
        /// 0. When the circuit has no non-Normal alarms, the pivot yields no row and the counters
        /// keep 0. The insert has no column list, so the select must stay in the table's column
        /// order. Left joins still give a row when the device, panel or location is missing, but no
        /// row at all when no Circuit has this id.
        /// </summary>
        private const string _siteOverviewCircuitRefreshProcedure = @"
		IF OBJECT_ID('dbo.[proc_CircuitRefreshSiteOverview]') IS NOT NULL
BEGIN
	DROP PROCEDURE [dbo].[proc_CircuitRefreshSiteOverview];
END;
GO

CREATE PROCEDURE [dbo].[proc_CircuitRefreshSiteOverview] @circuitId uniqueidentifier
AS
	SET NOCOUNT ON;

	declare @activeCount int = 0, @ackingCount int = 0, @clearingCount int = 0, @ackedCount int = 0	
	
	select @activeCount = isnull(Active, 0), @ackingCount = isnull(Acknowledging, 0), @clearingCount = isnull(Clearing, 0), @ackedCount = isnull(Acknowledged, 0) from 
	(
		SELECT count(*) AlarmCount, AlarmState FROM LiveAlarm
		where DeviceId = @circuitId and AlarmState != 'Normal'
		group by AlarmState
	) s
	pivot 
	(
		max(AlarmCount)
		for AlarmState in (Active, Acknowledging, Clearing, Acknowledged)
	) piv;
	
	delete from rpt.SiteOverviewReport where CircuitId = @circuitId;

	insert into rpt.SiteOverviewReport
	SELECT
	p.PanelId, p.Name PanelName
	,circuit.CircuitId, d.ExternalId, circuit.CircuitNumber, circuit.CircuitName, CAST(circuit.IsAvailable ^ 1 AS bit) AS CommError
	,[location].[Name] AS LocationName, processtag.[Name] AS ProcessTagName
	,@activeCount
	,@ackingCount + @clearingCount
	,@ackedCount
	,CASE
		WHEN powerState.CurrentValue = 'Disabled' THEN 1
		ELSE 0
	END AS IsDisabled
	,CASE
		WHEN lotoSetting.CurrentValue IN ('true', 'On') THEN 1
		ELSE 0
	END AS LockoutTagOut
FROM
	Circuit
	left join Device d on Circuit.CircuitId = d.DeviceId and d.EndDate is null
	left join Controller ctrl on Circuit.ControllerId = ctrl.ControllerId	
	left join Panel p on ctrl.PanelId = p.PanelId
	LEFT JOIN NetworkDevice networkdevice ON networkdevice.NetworkDeviceId = ctrl.NetworkDeviceId
	LEFT JOIN ProcessTag processtag ON processtag.ProcessTagId = circuit.ProcessTagId
	LEFT JOIN DeviceSetting powerState ON powerState.DeviceId = circuit.CircuitId 
		AND powerState.SettingType = 'PowerState' 
		AND powerState.EndDate Is Null
	LEFT JOIN DeviceSetting lotoSetting ON lotoSetting.DeviceId = circuit.CircuitId 
		AND lotoSetting.SettingType = 'LockoutTagOut' 
		AND lotoSetting.EndDate Is Null
	LEFT JOIN [Location] [location] ON [location].LocationId = networkdevice.LocationId
	where Circuit.CircuitId = @circuitId

go
";


        /// <summary>
        /// Up creates objects only. It does not call proc_SiteOverview, so existing report rows are
        /// not rebuilt here.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Runs the full-rebuild procedure script; nothing in these scripts calls it.
            migrationBuilder.Sql(_siteOverviewProcedure);
            // The refresh procedure is created before the triggers, so a LiveAlarm write made once
            // a trigger exists finds the procedure it executes.
            migrationBuilder.Sql(_siteOverviewCircuitRefreshProcedure);
            // The insert trigger is created and enabled.
            migrationBuilder.Sql(_siteOviewviewInsertTrigger);
            // The update trigger passes each DeviceId from inserted, which holds the new row
            // values, to the same refresh procedure as the insert trigger.
            migrationBuilder.Sql(_siteOverviewUpdateTrigger);
        }
        /// <summary>
        /// Down reverses Up by dropping the two triggers and both procedures.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The drop script lists the triggers first, then the procedures the insert and update
            // triggers call.
            migrationBuilder.Sql(_rollbackScript);
        }
    }
}
