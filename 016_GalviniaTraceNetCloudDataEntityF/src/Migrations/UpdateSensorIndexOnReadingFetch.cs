/*
 * Replaces three SQL Server objects so that sensor readings stored on circuit alarm reports are
 * narrowed to the alarm's device index: a table-valued function that fetches nearby ReadingHistory
 * rows, a procedure that opens a CircuitAlarmReport row, and the LiveAlarm update trigger that
 * drives both. On each update, the trigger either calls the procedure to start a report or edits
 * the latest report for that circuit, alarm type and device index. Both paths fold the function's
 * rows into a 'value,diff;value,diff' string. Up installs the four-argument function before its
 * callers, and Down reinstalls three-argument definitions in the same order. BuildTargetModel
 * holds the EF Core model snapshot.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using System;
using Galvinia.TraceNetCloud.Data.EntityFramework;

#nullable disable

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Migrations
{
    [DbContext(typeof(EFContext))]
    [Migration("20230722183552_UpdateSensorIndexOnReadingFetch")]
    public partial class UpdateSensorIndexOnReadingFetch : Migration
    {
        private const string _upSqlProc = @"
IF OBJECT_ID('dbo.[procCircuitAlarmReport]') IS NOT NULL
BEGIN
    DROP PROCEDURE [dbo].[procCircuitAlarmReport];
END;
GO

CREATE procedure [dbo].[procCircuitAlarmReport] @deviceId uniqueidentifier, @alarmType varchar(50), @alarmState varchar(50), @DeviceIndex int, @eventDate datetime, @createdBy varchar(50) as

begin
	set nocount on;

	declare @unit varchar(50), @alarmThreshold numeric(30,2), @lastSN bigint, @localReadingId int,  @delta numeric(30,2),
			@localExternalId bigint, @readingValue numeric(30,2), @noteText varchar(8000), @noteDate datetime, @notedBy varchar(50),
			@controllerId uniqueidentifier, @controllerName nvarchar(256), @controllerType nvarchar(32), @sensorReadings nvarchar(max)
				
	;with cteSetting as(				
		select * from DeviceSetting ds 
		where DeviceId = @deviceId and (REPLACE(ds.SettingType, 'Alarm', '') = @alarmType or REPLACE(ds.SettingType, 'High', '') = @alarmType)
		and @eventDate between StartDate and isnull(EndDate, SYSDATETIMEOFFSET())
	),
	cteSettingMaxDate as(
		select MAX(StartDate) MaxStartDate from cteSetting
       )
	select top 1  @unit = SettingUnit, @alarmThreshold = CurrentValue from cteSetting 
		where StartDate = (select top 1 MaxStartDate from cteSettingMaxDate);
	
	declare @sensorReadingBatch table(ReadingId bigint, ReadingValue decimal(30,2) default 0, Diff bigint default 0)
	
	insert into @sensorReadingBatch
	select * from dbo.funGetSensorReadingsForDevice(@alarmType, @deviceId, @eventDate, @DeviceIndex)
	
	select top 1 @readingValue = cast(ReadingValue as numeric(30,2)) from @sensorReadingBatch where abs(diff) = (select min(abs(diff)) from @sensorReadingBatch);

	set @delta = 0
	if (@localReadingId != 0)
		set @delta = ISNULL(@readingValue, 0) - isnull(@alarmThreshold, 0)

	--select @sensorReadings = STRING_AGG(cast(ReadingValue as varchar(35)) + ',' + cast(Diff as varchar(10)), ';') from @sensorReadingBatch
	SELECT @sensorReadings = COALESCE(@sensorReadings + ';', '') + 
							 CAST(ReadingValue AS VARCHAR(35)) + ',' + 
							 CAST(Diff AS VARCHAR(10))
	FROM @sensorReadingBatch;

	-- Remove the last semicolon if needed
	IF RIGHT(@sensorReadings, 1) = ';'
	BEGIN
		SET @sensorReadings = LEFT(@sensorReadings, LEN(@sensorReadings) - 1);
	END


	insert into CircuitAlarmReport(LocationId, Location, PanelId, Panel, CircuitId, CircuitName, ControllerId, ControllerName, ControllerType, AlarmType, AlarmThreshold, Unit, SensorValue, ThresholdSensorValueDelta, SensorReadings, DeviceIndex)	
	select l.LocationId, substring(l.Name, 1, 49), isnull(p.PanelId, c.ControllerId), substring(isnull(p.Name, c.Name), 1, 255), ci.CircuitId, substring(ci.CircuitName, 1, 255), c.ControllerId, substring(c.Name, 1, 255), 
			substring(c.ControllerType, 1, 31), @alarmType, isnull(@alarmThreshold, 0), ISNULL(@unit, ''), ISNULL(@readingValue, 0), @delta, @sensorReadings, @DeviceIndex from Location l 
	inner join NetworkDevice nd on l.LocationId = nd.LocationId	
	inner join Controller c on nd.NetworkDeviceId = c.NetworkDeviceId	
	left join Panel p on c.PanelId = p.PanelId
	inner join Circuit ci on c.ControllerId = ci.ControllerId
	inner join Device cid on ci.CircuitId = cid.DeviceId	
	where l.TerminateDate is null and cid.EndDate is null and cid.DeviceId = @deviceId	
	
	select @lastSN = SCOPE_IDENTITY();
		
	if (@alarmState = 'Active')
	begin
		update CircuitAlarmReport set ActiveState = @eventDate where Id = @lastSN
	end
	else if (@alarmState = 'Acknowledging' or @alarmState = 'Clearing')
	begin
		update CircuitAlarmReport set AcknowledgingState = @eventDate where Id = @lastSN
	end
	else if (@alarmState = 'Acknowledged')
	begin
		update CircuitAlarmReport set AcknowledgedState = @eventDate, AlarmUserAcked = @createdBy where Id = @lastSN
	end
	else if (@alarmState = 'Normal')
	begin
		update CircuitAlarmReport set NormalState = @eventDate where Id = @lastSN
	end

	;with noteCte as(
		select NoteText, case when LastUpdatedDate is null then LastUpdatedDate else CreatedDate end as NoteDate, 
			case when LastUpdatedBy is null then LastUpdatedBy else CreatedBy end as NotedBy 
		from Notes
		where DeviceId = @deviceId
    )
	select @noteText = NoteText, @noteDate = NoteDate, @notedBy = substring(NotedBy, 1, 49) from noteCte where NoteDate = (select max(NoteDate) from noteCte);

	update CircuitAlarmReport set RecentCircuitNote = @noteText, NoteDateTime = @noteDate, NotedBy = @notedBy where Id = @lastSN

	
end

GO

";
        /// <summary>
        /// Drops and recreates procCircuitAlarmReport with the same threshold lookup, state
        /// stamping and note copy as the Up text. It calls the function with three arguments, so
        /// readings from every device index of the circuit are gathered, and it builds the readings
        /// string with STRING_AGG, which needs SQL Server 2017 or later. Its insert takes PanelId
        /// and Panel straight from the left-joined Panel row. A controller without a panel
        /// therefore gets null in both columns, where the Up text substitutes the controller's own
        /// id and name.
        /// </summary>
        private const string _downSqlProc = @"
IF OBJECT_ID('dbo.[procCircuitAlarmReport]') IS NOT NULL
BEGIN
    DROP PROCEDURE [dbo].[procCircuitAlarmReport];
END;
GO

CREATE procedure [dbo].[procCircuitAlarmReport] @deviceId uniqueidentifier, @alarmType varchar(50), @alarmState varchar(50), @DeviceIndex int, @eventDate datetime, @createdBy varchar(50) as

begin
	set nocount on;

	declare @unit varchar(50), @alarmThreshold numeric(30,2), @lastSN bigint, @localReadingId int,  @delta numeric(30,2),
			@localExternalId bigint, @readingValue numeric(30,2), @noteText varchar(8000), @noteDate datetime, @notedBy varchar(50),
			@controllerId uniqueidentifier, @controllerName nvarchar(256), @controllerType nvarchar(32), @sensorReadings nvarchar(max)
				
	;with cteSetting as(				
		select * from DeviceSetting ds 
		where DeviceId = @deviceId and (REPLACE(ds.SettingType, 'Alarm', '') = @alarmType or REPLACE(ds.SettingType, 'High', '') = @alarmType)
		and @eventDate between StartDate and isnull(EndDate, SYSDATETIMEOFFSET())
	),
	cteSettingMaxDate as(
		select MAX(StartDate) MaxStartDate from cteSetting
       )
	select top 1  @unit = SettingUnit, @alarmThreshold = CurrentValue from cteSetting 
		where StartDate = (select top 1 MaxStartDate from cteSettingMaxDate);
	
	declare @sensorReadingBatch table(ReadingId bigint, ReadingValue decimal(30,2) default 0, Diff bigint default 0)
	
	insert into @sensorReadingBatch
	select * from dbo.funGetSensorReadingsForDevice(@alarmType, @deviceId, @eventDate)
	
	select top 1 @readingValue = cast(ReadingValue as numeric(30,2)) from @sensorReadingBatch where abs(diff) = (select min(abs(diff)) from @sensorReadingBatch);

	set @delta = 0
	if (@localReadingId != 0)
		set @delta = ISNULL(@readingValue, 0) - isnull(@alarmThreshold, 0)

	select @sensorReadings = STRING_AGG(cast(ReadingValue as varchar(35)) + ',' + cast(Diff as varchar(10)), ';') from @sensorReadingBatch

	insert into CircuitAlarmReport(LocationId, Location, PanelId, Panel, CircuitId, CircuitName, ControllerId, ControllerName, ControllerType, AlarmType, AlarmThreshold, Unit, SensorValue, ThresholdSensorValueDelta, SensorReadings, DeviceIndex)	
	select l.LocationId, substring(l.Name, 1, 49), p.PanelId, substring(p.Name, 1, 255), ci.CircuitId, substring(ci.CircuitName, 1, 255), c.ControllerId, substring(c.Name, 1, 255), 
			substring(c.ControllerType, 1, 31), @alarmType, isnull(@alarmThreshold, 0), ISNULL(@unit, ''), ISNULL(@readingValue, 0), @delta, @sensorReadings, @DeviceIndex from Location l 
	inner join NetworkDevice nd on l.LocationId = nd.LocationId	
	inner join Controller c on nd.NetworkDeviceId = c.NetworkDeviceId	
	left join Panel p on c.PanelId = p.PanelId
	inner join Circuit ci on c.ControllerId = ci.ControllerId
	inner join Device cid on ci.CircuitId = cid.DeviceId	
	where l.TerminateDate is null and cid.EndDate is null and cid.DeviceId = @deviceId	
	
	select @lastSN = SCOPE_IDENTITY();
		
	if (@alarmState = 'Active')
	begin
		update CircuitAlarmReport set ActiveState = @eventDate where Id = @lastSN
	end
	else if (@alarmState = 'Acknowledging' or @alarmState = 'Clearing')
	begin
		update CircuitAlarmReport set AcknowledgingState = @eventDate where Id = @lastSN
	end
	else if (@alarmState = 'Acknowledged')
	begin
		update CircuitAlarmReport set AcknowledgedState = @eventDate, AlarmUserAcked = @createdBy where Id = @lastSN
	end
	else if (@alarmState = 'Normal')
	begin
		update CircuitAlarmReport set NormalState = @eventDate where Id = @lastSN
	end

	;with noteCte as(
		select NoteText, case when LastUpdatedDate is null then LastUpdatedDate else CreatedDate end as NoteDate, 
			case when LastUpdatedBy is null then LastUpdatedBy else CreatedBy end as NotedBy 
		from Notes
		where DeviceId = @deviceId
    )
	select @noteText = NoteText, @noteDate = NoteDate, @notedBy = substring(NotedBy, 1, 49) from noteCte where NoteDate = (select max(NoteDate) from noteCte);

	update CircuitAlarmReport set RecentCircuitNote = @noteText, NoteDateTime = @noteDate, NotedBy = @notedBy where Id = @lastSN

	
end

GO

";
        private const string _upSqlFunction = @"
IF EXISTS(SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[funGetSensorReadingsForDevice]') AND type IN (N'TF'))
BEGIN
	DROP FUNCTION [dbo].[funGetSensorReadingsForDevice]
END
GO


CREATE function [dbo].[funGetSensorReadingsForDevice]
(
	@alarmType varchar(64),
	@DeviceId uniqueidentifier,
	@eventDate datetimeoffset,
	@deviceIndex int
)
returns @sensorReadingBatch table(ReadingId bigint, ReadingValue decimal(30,2) default 0, Diff bigint default 0)
as
begin	
	declare @localExternalId bigint, @localReadingId int

	if (@alarmType = 'TemperatureLow' or @alarmType = 'TemperatureHigh' or @alarmType = 'TemperatureTrip')
		set @localReadingId = 3
	else if (@alarmType = 'CurrentLow' or @alarmType = 'CurrentHigh' or @alarmType = 'CurrentTrip')
		set @localReadingId = 1
	else if (@alarmType = 'GroundCurrentHigh' or @alarmType = 'GroundCurrentTrip')
		set @localReadingId = 2
	else
		set @localReadingId = 0

	select @localExternalId = convert(bigint, convert(varbinary(16), '0x' + ExternalId, 1)) from Device where DeviceId = @deviceId and EndDate is null;

	with cte as(
			select ReadingId, ReadingValue, OccurredAt from ReadingHistory 
			where ReadingType = @localReadingId and ExternalId = @localExternalId and DeviceIndex = @deviceIndex and abs(datediff(mi, @eventDate, OccurredAt)) <= 10 
		)
		insert into @sensorReadingBatch
		select ReadingId, cast(ReadingValue as decimal(30,2)), datediff_big(ms, @eventDate, OccurredAt) diff from cte

		return;
end

	
GO

";
        private const string _downSqlFunction = @"
	IF EXISTS(SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[funGetSensorReadingsForDevice]') AND type IN (N'TF'))
BEGIN
	DROP FUNCTION [dbo].[funGetSensorReadingsForDevice]
END
GO


CREATE function [dbo].[funGetSensorReadingsForDevice]
(
	@alarmType varchar(64),
	@DeviceId uniqueidentifier,
	@eventDate datetimeoffset
)
returns @sensorReadingBatch table(ReadingId bigint, ReadingValue decimal(30,2) default 0, Diff bigint default 0)
as
begin	
	declare @localExternalId bigint, @localReadingId int

	if (@alarmType = 'TemperatureLow' or @alarmType = 'TemperatureHigh' or @alarmType = 'TemperatureTrip')
		set @localReadingId = 3
	else if (@alarmType = 'CurrentLow' or @alarmType = 'CurrentHigh' or @alarmType = 'CurrentTrip')
		set @localReadingId = 1
	else if (@alarmType = 'GroundCurrentHigh' or @alarmType = 'GroundCurrentTrip')
		set @localReadingId = 2
	else
		set @localReadingId = 0

	select @localExternalId = convert(bigint, convert(varbinary(16), '0x' + ExternalId, 1)) from Device where DeviceId = @deviceId and EndDate is null;

	with cte as(
			select ReadingId, ReadingValue, OccurredAt from ReadingHistory 
			where ReadingType = @localReadingId and ExternalId = @localExternalId and abs(datediff(mi, @eventDate, OccurredAt)) <= 10 
		)
		insert into @sensorReadingBatch
		select ReadingId, cast(ReadingValue as decimal(30,2)), datediff_big(ms, @eventDate, OccurredAt) diff from cte

		return;
end

	
GO

";
        /// <summary>
        /// Drops and recreates circuit_alarm_report_onUpdate as an AFTER UPDATE trigger on
        /// LiveAlarm, then enables it. Moving from Normal to Active, Acknowledging, Clearing or
        /// Acknowledged calls the procedure to open a new report. Staying Active refreshes
        /// ActiveState on the latest report, and reaching Active from any other state sets
        /// ActiveState and clears both acknowledge stamps. Acknowledging or Clearing from a state
        /// other than Normal sets AcknowledgingState. Acknowledged sets AcknowledgedState and
        /// AlarmUserAcked. Normal sets NormalState. Trace: Normal to Active opens a report, Active
        /// to Acknowledged stamps that same report, and Acknowledged to Normal stamps its
        /// NormalState.
        /// </summary>
        private const string _upTriggerSql = @"
IF EXISTS(SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[circuit_alarm_report_onUpdate]') AND type IN (N'TR'))
BEGIN
	DROP TRIGGER [dbo].[circuit_alarm_report_onUpdate]
END
GO

CREATE trigger [dbo].[circuit_alarm_report_onUpdate] 
on [dbo].[LiveAlarm]  
after update 
as 
begin
	set nocount on;
	SET XACT_ABORT OFF; 
begin try
	SAVE TRANSACTION InsertSaveHere; 

	declare @deviceId uniqueidentifier, @alarmType varchar(50), @alarmState varchar(50), @eventDate datetime, @reportEventDate datetime,
			@unit varchar(50), @alarmThreshold numeric(30,2), @lastSN bigint, @createdBy varchar(50), @previousAlarmType varchar(50), @previousAlarmState varchar(50),
			@noteText varchar(8000), @noteDate datetime, @notedBy varchar(50), @DeviceIndex int, @sensorReadings nvarchar(max)

	select @deviceId = DeviceId, @alarmType = AlarmType, @alarmState = AlarmState, @DeviceIndex = DeviceIndex, @eventDate = EventDate, @createdBy = LastUpdatedBy from inserted
	select @previousAlarmType = AlarmType, @previousAlarmState = AlarmState from deleted
	
	select @lastSN = max(Id) from CircuitAlarmReport where CircuitId = @deviceId and AlarmType = @alarmType and DeviceIndex = @DeviceIndex

	if (@alarmState = 'Active')
	begin
		if (@alarmState = @previousAlarmState)
			update CircuitAlarmReport set ActiveState = @eventDate where Id = @lastSN
		else
		begin
			if (@previousAlarmState = 'Normal')
				exec procCircuitAlarmReport @deviceId, @alarmType, @alarmState, @DeviceIndex, @eventDate, @createdBy
			else
				update CircuitAlarmReport set ActiveState = @eventDate, AcknowledgingState = null, AcknowledgedState = null where Id = @lastSN
		end
	end
	else if (@alarmState = 'Acknowledging' or @alarmState = 'Clearing')
	begin
		if (@previousAlarmState = 'Normal')
			exec procCircuitAlarmReport @deviceId, @alarmType, @alarmState, @DeviceIndex, @eventDate, @createdBy			
		else
			update CircuitAlarmReport set AcknowledgingState = @eventDate where Id = @lastSN		
	end
	else if (@alarmState = 'Acknowledged')
	begin
		if (@previousAlarmState = 'Normal')
			exec procCircuitAlarmReport @deviceId, @alarmType, @alarmState, @DeviceIndex, @eventDate, @createdBy			
		else
			update CircuitAlarmReport set AcknowledgedState = @eventDate, AlarmUserAcked = @createdBy where Id = @lastSN		
	end
	else if (@alarmState = 'Normal')
	begin
		update CircuitAlarmReport set NormalState = @eventDate where Id = @lastSN
	end

	;with noteCte as(
		select NoteText, case when LastUpdatedDate is null then LastUpdatedDate else CreatedDate end as NoteDate, 
			case when LastUpdatedBy is null then LastUpdatedBy else CreatedBy end as NotedBy 
		from Notes
		where DeviceId = @deviceId
	)
	select @noteText = NoteText, @noteDate = NoteDate, @notedBy = NotedBy from noteCte where NoteDate = (select max(NoteDate) from noteCte);

	declare @sensorReadingBatch table(ReadingId bigint, ReadingValue decimal(30,2) default 0, Diff bigint default 0)
	
	insert into @sensorReadingBatch
	select * from dbo.funGetSensorReadingsForDevice(@alarmType, @deviceId, @eventDate, @DeviceIndex)

	--select @sensorReadings = STRING_AGG(cast(ReadingValue as varchar(35)) + ',' + cast(Diff as varchar(10)), ';') from @sensorReadingBatch
	SELECT @sensorReadings = COALESCE(@sensorReadings + ';', '') + 
							 CAST(ReadingValue AS VARCHAR(35)) + ',' + 
							 CAST(Diff AS VARCHAR(10))
	FROM @sensorReadingBatch;

	-- Remove the last semicolon if needed
	IF RIGHT(@sensorReadings, 1) = ';'
	BEGIN
		SET @sensorReadings = LEFT(@sensorReadings, LEN(@sensorReadings) - 1);
	END

	update CircuitAlarmReport set RecentCircuitNote = @noteText, NoteDateTime = @noteDate, NotedBy = @notedBy, SensorReadings = @sensorReadings 
	where Id = @lastSN

end try

begin catch
end catch

end
GO

ALTER TABLE [dbo].[LiveAlarm] ENABLE TRIGGER [circuit_alarm_report_onUpdate]
GO";
        /// <summary>
        /// Drops and recreates the same trigger with identical state branches, note copy and report
        /// selection. It calls the three-argument function, so the readings refreshed on a report
        /// come from every device index of the circuit. It also joins them with STRING_AGG instead
        /// of appending row by row. As in the Up text, an empty reading batch yields a null string,
        /// which is then written into SensorReadings. The final ALTER TABLE statement enables the
        /// trigger on LiveAlarm after it is created.
        /// </summary>
        private const string _downTriggerSql = @"
IF EXISTS(SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[circuit_alarm_report_onUpdate]') AND type IN (N'TR'))
BEGIN
	DROP TRIGGER [dbo].[circuit_alarm_report_onUpdate]
END
GO

CREATE trigger [dbo].[circuit_alarm_report_onUpdate] 
on [dbo].[LiveAlarm]  
after update 
as 
begin
	set nocount on;
	SET XACT_ABORT OFF; 
begin try
	SAVE TRANSACTION InsertSaveHere; 

	declare @deviceId uniqueidentifier, @alarmType varchar(50), @alarmState varchar(50), @eventDate datetime, @reportEventDate datetime,
			@unit varchar(50), @alarmThreshold numeric(30,2), @lastSN bigint, @createdBy varchar(50), @previousAlarmType varchar(50), @previousAlarmState varchar(50),
			@noteText varchar(8000), @noteDate datetime, @notedBy varchar(50), @DeviceIndex int, @sensorReadings nvarchar(max)

	select @deviceId = DeviceId, @alarmType = AlarmType, @alarmState = AlarmState, @DeviceIndex = DeviceIndex, @eventDate = EventDate, @createdBy = LastUpdatedBy from inserted
	select @previousAlarmType = AlarmType, @previousAlarmState = AlarmState from deleted
	
	select @lastSN = max(Id) from CircuitAlarmReport where CircuitId = @deviceId and AlarmType = @alarmType and DeviceIndex = @DeviceIndex

	if (@alarmState = 'Active')
	begin
		if (@alarmState = @previousAlarmState)
			update CircuitAlarmReport set ActiveState = @eventDate where Id = @lastSN
		else
		begin
			if (@previousAlarmState = 'Normal')
				exec procCircuitAlarmReport @deviceId, @alarmType, @alarmState, @DeviceIndex, @eventDate, @createdBy
			else
				update CircuitAlarmReport set ActiveState = @eventDate, AcknowledgingState = null, AcknowledgedState = null where Id = @lastSN
		end
	end
	else if (@alarmState = 'Acknowledging' or @alarmState = 'Clearing')
	begin
		if (@previousAlarmState = 'Normal')
			exec procCircuitAlarmReport @deviceId, @alarmType, @alarmState, @DeviceIndex, @eventDate, @createdBy			
		else
			update CircuitAlarmReport set AcknowledgingState = @eventDate where Id = @lastSN		
	end
	else if (@alarmState = 'Acknowledged')
	begin
		if (@previousAlarmState = 'Normal')
			exec procCircuitAlarmReport @deviceId, @alarmType, @alarmState, @DeviceIndex, @eventDate, @createdBy			
		else
			update CircuitAlarmReport set AcknowledgedState = @eventDate, AlarmUserAcked = @createdBy where Id = @lastSN		
	end
	else if (@alarmState = 'Normal')
	begin
		update CircuitAlarmReport set NormalState = @eventDate where Id = @lastSN
	end

	;with noteCte as(
		select NoteText, case when LastUpdatedDate is null then LastUpdatedDate else CreatedDate end as NoteDate, 
			case when LastUpdatedBy is null then LastUpdatedBy else CreatedBy end as NotedBy 
		from Notes
		where DeviceId = @deviceId
	)
	select @noteText = NoteText, @noteDate = NoteDate, @notedBy = NotedBy from noteCte where NoteDate = (select max(NoteDate) from noteCte);

	declare @sensorReadingBatch table(ReadingId bigint, ReadingValue decimal(30,2) default 0, Diff bigint default 0)
	
	insert into @sensorReadingBatch
	select * from dbo.funGetSensorReadingsForDevice(@alarmType, @deviceId, @eventDate)

	select @sensorReadings = STRING_AGG(cast(ReadingValue as varchar(35)) + ',' + cast(Diff as varchar(10)), ';') from @sensorReadingBatch

	update CircuitAlarmReport set RecentCircuitNote = @noteText, NoteDateTime = @noteDate, NotedBy = @notedBy, SensorReadings = @sensorReadings 
	where Id = @lastSN

end try

begin catch
end catch

end
GO

ALTER TABLE [dbo].[LiveAlarm] ENABLE TRIGGER [circuit_alarm_report_onUpdate]
GO";

        /// <summary>
        /// Each Sql text starts with its own existence check and drop. Rerunning a text against a
        /// database that already holds the object therefore replaces it rather than failing on a
        /// name clash.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Runs first so that the function already takes the device index argument by the time
            // the procedure and trigger that call it are created. Inside the function, the
            // ExternalId text is prefixed with '0x' and converted with style 1, which reads it as
            // hex digits, then cast to bigint. For example, '00000000000001F4' gives 500. The
            // ten-minute test counts minute boundaries crossed, not elapsed time: an event at
            // 10:00:00 and a reading at 10:10:59 give 10, so the reading is kept.
            migrationBuilder.Sql(_upSqlFunction);
            // In the procedure, the reading with the smallest absolute Diff becomes SensorValue;
            // if two readings tie, top 1 without an order may pick either, and with none
            // SensorValue is 0. The readings string appends to itself per row: for rows (12.50,
            // -30000) and (13.00, 45000), COALESCE turns the first null into '', giving
            // '12.50,-30000' and then '12.50,-30000;13.00,45000'. SCOPE_IDENTITY supplies the new
            // row's Id, which the later updates use to stamp the column matching @alarmState and
            // to copy the latest note.
            migrationBuilder.Sql(_upSqlProc);
            // Runs last, since the trigger executes procCircuitAlarmReport and calls the function.
            // The trigger reads values from inserted and deleted into scalars, so each firing acts
            // on one alarm row's values. @lastSN is the highest CircuitAlarmReport Id for the same
            // circuit, alarm type and device index. After the state branch, the device's latest
            // note and a freshly built readings string are written to that row; with no notes, the
            // note columns become null. SAVE TRANSACTION sets a savepoint, and the catch block is
            // empty, so errors caught there are not rethrown.
            migrationBuilder.Sql(_upTriggerSql);
        }

        /// <summary>
        /// Restores the three-argument function first, then the procedure and trigger written for
        /// that signature, so each caller is created after the function it calls. Down only
        /// replaces these objects. Existing CircuitAlarmReport rows and their stored reading
        /// strings are left as they are.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // After this call the function accepts only alarm type, device id and event date. The
            // procedure and trigger texts that follow pass exactly those three values.
            migrationBuilder.Sql(_downSqlFunction);
            // The procedure restored here still writes @DeviceIndex into
            // CircuitAlarmReport.DeviceIndex. Only its readings lookup ignores the index.
            migrationBuilder.Sql(_downSqlProc);
            // The trigger text ends by enabling the trigger on LiveAlarm, so report tracking is
            // active again once Down finishes.
            migrationBuilder.Sql(_downTriggerSql);
        }

        /// <summary>
        /// Describes the full model as it stands after this migration, which EF Core tooling
        /// compares against when it scaffolds the next migration. Up and Down run only raw SQL, so
        /// no entity below is altered by this migration.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // Model-wide settings: integer keys marked with the identity strategy become IDENTITY
            // columns. The value 128 is SQL Server's identifier length limit, which EF Core uses
            // when it shortens generated names.
            modelBuilder
                .HasAnnotation("ProductVersion", "3.1.4")
                .HasAnnotation("Relational:MaxIdentifierLength", 128)
                .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

            // Alarm rows are keyed by an identity AlarmId and have separate indexes on state, type
            // and ExternalId, which is text of up to 16 characters here.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.AlarmEF", b =>
                {
                    b.Property<long>("AlarmId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("AlarmState")
                        .HasColumnType("nvarchar(48)");

                    b.Property<string>("AlarmType")
                        .HasColumnType("nvarchar(48)");

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    // DeviceIndex is tinyint, so its range is 0 to 255; the trigger and function
                    // hold it in int variables, which cover that range.
                    b.Property<byte>("DeviceIndex")
                        .HasColumnType("tinyint");

                    b.Property<DateTimeOffset>("EventDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("ExternalId")
                        .HasColumnType("nvarchar(16)");

                    b.HasKey("AlarmId");

                    b.HasIndex("AlarmState")
                        .HasName("IX_Alarm_AlarmState");

                    b.HasIndex("AlarmType")
                        .HasName("IX_Alarm_AlarmType");

                    b.HasIndex("ExternalId")
                        .HasName("IX_Alarm_ExternalId");

                    b.ToTable("Alarm");
                });

            // Circuit has a required Discriminator column set to 'Circuit' for this type. The
            // procedure joins Circuit.CircuitId to Device.DeviceId, so a circuit is found through
            // the same GUID that alarms, settings and notes use as DeviceId.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.CircuitEF", b =>
                {
                    b.Property<Guid>("CircuitId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    // CircuitName allows 1028 characters, and the procedure keeps only the first
                    // 255 when it copies the name into a report.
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

                    b.Property<string>("Discriminator")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<bool>("IsAvailable")
                        .HasColumnType("bit");

                    b.Property<string>("LastUpdatedBy")
                        .HasColumnType("nvarchar(max)");

                    b.Property<DateTimeOffset?>("LastUpdatedDate")
                        .HasColumnType("datetimeoffset");

                    // LimiterDeviceId is an optional reference to a Controller row, configured in
                    // the relationship section at the end of this method.
                    b.Property<Guid?>("LimiterDeviceId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid?>("ProcessTagId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("RegistrationStatus")
                        .HasColumnType("nvarchar(16)");

                    b.HasKey("CircuitId");

                    b.HasIndex("CircuitName")
                        .HasName("IX_Circuit_Name");

                    b.HasIndex("ControllerId")
                        .HasName("IX_Circuit_ControllerId");

                    b.HasIndex("LimiterDeviceId");

                    b.HasIndex("ProcessTagId");

                    b.ToTable("Circuit");

                    b.HasDiscriminator<string>("Discriminator").HasValue("Circuit");
                });

            // Controller belongs to one NetworkDevice and optionally to one Panel. The procedure
            // reaches Location only through NetworkDevice, so a controller is reported under its
            // network device's location.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", b =>
                {
                    b.Property<Guid>("ControllerId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("ControllerSubType")
                        .HasColumnType("nvarchar(32)");

                    // ControllerType is required here, and the procedure copies at most its first
                    // 31 characters into the report.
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

                    // Name allows 1028 characters; reports store only the first 255, both as
                    // ControllerName and, when no panel exists, as the Panel column in the Up
                    // procedure.
                    b.Property<string>("Name")
                        .HasColumnType("nvarchar(1028)");

                    b.Property<Guid>("NetworkDeviceId")
                        .HasColumnType("uniqueidentifier");

                    // PanelId is nullable. The procedure's left join keeps controllers without a
                    // panel, and the Up text then fills the report's panel columns with the
                    // controller's own id and name.
                    b.Property<Guid?>("PanelId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("RegistrationStatus")
                        .HasColumnType("nvarchar(16)");

                    b.HasKey("ControllerId");

                    b.HasIndex("Name")
                        .HasName("IX_Controller_Name");

                    b.HasIndex("NetworkDeviceId")
                        .HasName("IX_Controller_NetworkDeviceId");

                    b.HasIndex("PanelId")
                        .HasName("IX_Controller_PanelId");

                    b.ToTable("Controller");
                });

            // DTM holds only its GUID key; sensors refer to it through their optional DtmId.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.DTMEF", b =>
                {
                    b.Property<Guid>("DtmId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.HasKey("DtmId");

                    b.ToTable("DTM");
                });

            // Device rows are keyed by an identity Id, not by DeviceId, so one DeviceId can have
            // several rows bounded by StartDate and EndDate. The function and procedure treat the
            // row with a null EndDate as the current one.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.DeviceEF", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<Guid>("DeviceId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("DeviceType")
                        .HasColumnType("nvarchar(32)");

                    b.Property<DateTimeOffset?>("EndDate")
                        .HasColumnType("datetimeoffset");

                    // ExternalId is required and up to 16 characters. The function reads it as hex
                    // digits and turns it into the bigint key that ReadingHistory stores, and 16
                    // hex digits fill exactly the eight bytes of a bigint.
                    b.Property<string>("ExternalId")
                        .IsRequired()
                        .HasColumnType("nvarchar(16)");

                    b.Property<string>("SerialNumber")
                        .IsRequired()
                        .HasColumnType("nvarchar(8)");

                    b.Property<DateTimeOffset>("StartDate")
                        .HasColumnType("datetimeoffset");

                    b.HasKey("Id");

                    b.HasIndex("DeviceId")
                        .HasName("IX_Device_DeviceId");

                    b.HasIndex("ExternalId")
                        .HasName("IX_Device_ExternalId");

                    b.ToTable("Device");
                });

            // DeviceSetting keeps dated setting values per device. The procedure picks its alarm
            // threshold from these rows by SettingType and by the StartDate and EndDate window
            // around the event.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.DeviceSettingEF", b =>
                {
                    b.Property<long>("SettingId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    // CurrentValue is text, but the procedure assigns it to a numeric(30,2)
                    // variable, so an implicit conversion applies: '45.5' becomes 45.50. Text that
                    // is not a number makes that conversion fail.
                    b.Property<string>("CurrentValue")
                        .HasColumnType("nvarchar(1028)");

                    b.Property<Guid>("DeviceId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<byte>("DeviceIndex")
                        .HasColumnType("tinyint");

                    b.Property<DateTimeOffset?>("EndDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("LastUpdatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset?>("LastUpdatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("RequestedValue")
                        .HasColumnType("nvarchar(1028)");

                    // SettingType is compared after 'Alarm' or 'High' is removed anywhere in it. A
                    // type containing either word can therefore pair with an alarm type that lacks
                    // it.
                    b.Property<string>("SettingType")
                        .HasColumnType("nvarchar(48)");

                    b.Property<string>("SettingUnit")
                        .HasColumnType("nvarchar(32)");

                    b.Property<DateTimeOffset>("StartDate")
                        .HasColumnType("datetimeoffset");

                    b.HasKey("SettingId");

                    b.HasIndex("DeviceId")
                        .HasName("IX_DeviceSetting_DeviceId");

                    // EndDate is nullable, and a null is read as still in effect; the procedure
                    // substitutes the current time for it when testing the event date.
                    b.HasIndex("EndDate")
                        .HasName("IX_DeviceSetting_EndDate");

                    b.HasIndex("StartDate")
                        .HasName("IX_DeviceSetting_StartDate");

                    b.ToTable("DeviceSetting");
                });

            // FirmwareInfo rows carry a separate FirmwareInfoId GUID beside the identity key, and
            // that GUID is the value FirmwareUpdateProgress refers to.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.FirmwareInfoEF", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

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

                    b.HasIndex("FileName")
                        .HasName("IX_FirmwareInfo_FileName");

                    b.HasIndex("FirmwareInfoId")
                        .HasName("IX_FirmwareInfo_FirmwareInfoId");

                    b.ToTable("FirmwareInfo");
                });

            // FirmwareUpdateProgress stores per-device progress as a smallint and status as an
            // int; UpdateCompletedDate is nullable while UpdateStartedDate is not.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.FirmwareUpdateProgressEF", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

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

                    b.HasIndex("DeviceId")
                        .HasName("IX_FirmwareUpdateProgress_DeviceId");

                    b.HasIndex("FirmwareInfoId")
                        .HasName("IX_FirmwareUpdateProgress_FirmwareInfoId");

                    b.HasIndex("VersionNumber")
                        .HasName("IX_FirmwareUpdateProgress_VersionNumber");

                    b.ToTable("FirmwareUpdateProgress");
                });

            // Iso rows belong to a DeviceId and store a name, a file path and a thumbnail path,
            // each up to 1028 characters.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.IsoEF", b =>
                {
                    b.Property<long>("IsoId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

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

                    b.HasIndex("DeviceId")
                        .HasName("IX_Iso_DeviceId");

                    b.ToTable("Iso");
                });

            // LiveAlarm is the table the update trigger watches. Its DeviceId, AlarmType,
            // AlarmState, DeviceIndex, EventDate and LastUpdatedBy feed every report change.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.LiveAlarmEF", b =>
                {
                    b.Property<long>("LiveAlarmId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("AlarmState")
                        .HasColumnType("nvarchar(48)");

                    b.Property<string>("AlarmType")
                        .HasColumnType("nvarchar(48)");

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<Guid>("DeviceId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<byte>("DeviceIndex")
                        .HasColumnType("tinyint");

                    // EventDate is datetimeoffset, while the trigger holds it in a datetime
                    // variable. That conversion keeps the local date and time and drops the
                    // offset, so 10:00 +02:00 becomes 10:00.
                    b.Property<DateTimeOffset>("EventDate")
                        .HasColumnType("datetimeoffset");

                    // LastUpdatedBy becomes AlarmUserAcked when the alarm turns Acknowledged, and
                    // becomes the procedure's @createdBy when a report is opened.
                    b.Property<string>("LastUpdatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset?>("LastUpdatedDate")
                        .HasColumnType("datetimeoffset");

                    b.HasKey("LiveAlarmId");

                    b.ToTable("LiveAlarm");
                });

            // LiveReading stores Value as float with a text ReadingType and Unit, keyed by an
            // identity LiveReadingId.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.LiveReadingEF", b =>
                {
                    b.Property<long>("LiveReadingId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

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

                    b.Property<double>("Value")
                        .HasColumnType("float");

                    b.HasKey("LiveReadingId");

                    b.ToTable("LiveReading");
                });

            // The procedure joins only locations with a null TerminateDate, so circuits under a
            // terminated location get no new report row.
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

                    // Name is required and unique across locations, as the index below declares;
                    // reports copy only its first 49 characters.
                    b.Property<string>("Name")
                        .IsRequired()
                        .HasColumnType("nvarchar(1028)");

                    b.Property<DateTimeOffset?>("TerminateDate")
                        .HasColumnType("datetimeoffset");

                    b.HasKey("LocationId");

                    b.HasIndex("Name")
                        .IsUnique();

                    b.ToTable("Location");
                });

            // Message stores a subject and free-form Data text together with sent and received
            // times and the parties on each side.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.MessageEF", b =>
                {
                    b.Property<long>("MessageId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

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

                    b.ToTable("Message");
                });

            // NetworkDevice links controllers to a location through a nullable LocationId. The
            // procedure's inner join skips a network device without one, so no report is written
            // for its circuits.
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

                    b.Property<Guid?>("LocationId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("Name")
                        .HasColumnType("nvarchar(1028)");

                    b.HasKey("NetworkDeviceId");

                    b.HasIndex("LocationId");

                    b.ToTable("NetworkDevice");
                });

            // Notes are attached per DeviceId. The procedure and trigger copy the text, date and
            // author of the note with the greatest computed NoteDate for the alarm's device.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NotesEF", b =>
                {
                    b.Property<long>("NoteId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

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

                    // NoteText has no length limit here, while the procedure and trigger read it
                    // into a varchar(8000) variable before storing it on the report.
                    b.Property<string>("NoteText")
                        .HasColumnType("nvarchar(max)");

                    b.HasKey("NoteId");

                    b.HasIndex("DeviceId")
                        .HasName("IX_Notes_DeviceId");

                    b.ToTable("Notes");
                });

            // Panel uses one table for all panel kinds. The Discriminator column records which
            // subtype each row is, with 'Panel' for the base type.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF", b =>
                {
                    b.Property<Guid>("PanelId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("Discriminator")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Name")
                        .HasColumnType("nvarchar(1028)");

                    b.Property<Guid?>("NetworkDeviceId")
                        .HasColumnType("uniqueidentifier");

                    b.HasKey("PanelId");

                    b.HasIndex("NetworkDeviceId");

                    b.ToTable("Panel");

                    b.HasDiscriminator<string>("Discriminator").HasValue("Panel");
                });

            // ProcessTag names are required and unique; circuits may point to one tag through
            // ProcessTagId.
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

                    b.HasIndex("Name")
                        .IsUnique();

                    b.ToTable("ProcessTag");
                });

            // Reading stores ExternalId as text and Value as float, unlike ReadingHistory, which
            // is the table the function queries.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ReadingEF", b =>
                {
                    b.Property<long>("ReadingId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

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

                    b.ToTable("Reading");
                });

            // ReadingHistory stores the device's ExternalId as bigint and ReadingType as a tinyint
            // code. These match the values the function derives from Device.ExternalId and the
            // alarm type.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ReadingHistoryEF", b =>
                {
                    b.Property<long>("ReadingId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<byte>("DeviceIndex")
                        .HasColumnType("tinyint");

                    b.Property<long>("ExternalId")
                        .HasColumnType("bigint");

                    b.Property<DateTimeOffset>("OccurredAt")
                        .HasColumnType("datetimeoffset");

                    b.Property<byte>("ReadingType")
                        .HasColumnType("tinyint");

                    // ReadingValue is float, and the function casts it to decimal(30,2), so a
                    // stored 7.126 reaches reports as 7.13.
                    b.Property<double>("ReadingValue")
                        .HasColumnType("float");

                    b.Property<byte>("Unit")
                        .HasColumnType("tinyint");

                    b.HasKey("ReadingId");

                    // The index keys are ExternalId, ReadingType, DeviceIndex and then OccurredAt,
                    // the same columns the function filters on. ReadingValue and Unit are
                    // included, so the value is stored in the index itself.
                    b.HasIndex("ExternalId", "ReadingType", "DeviceIndex", "OccurredAt")
                        .HasName("IX_ReadingHistory_ExternalId_ReadingType_DeviceIndex_OccurredAt")
                        .HasAnnotation("SqlServer:Include", new[] { "ReadingValue", "Unit" });

                    b.ToTable("ReadingHistory");
                });

            // Sensor requires a name and type and belongs to one Circuit; its DTM link is
            // optional.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.SensorEF", b =>
                {
                    b.Property<Guid>("SensorId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid>("CircuitId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<int>("DtmAddress")
                        .HasColumnType("int");

                    b.Property<Guid?>("DtmId")
                        .HasColumnType("uniqueidentifier");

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

                    b.HasIndex("CircuitId");

                    b.HasIndex("DtmId");

                    b.ToTable("Sensor");
                });

            // SystemSnapshot is keyed by a GUID generated on add and stores a Timestamp with name,
            // color and icon text.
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

                    b.ToTable("SystemSnapshot");
                });

            // This subtype adds no column of its own and differs only by the Discriminator value
            // written to the shared Panel table.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.AccutronPanelEF", b =>
                {
                    b.HasBaseType("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF");


                    b.HasDiscriminator().HasValue("AccutronPanel");
                });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.GenesisDuoPanelEF", b =>
                {
                    b.HasBaseType("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF");


                    b.HasDiscriminator().HasValue("GenesisDuoPanel");
                });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.GenesisPanelEF", b =>
                {
                    b.HasBaseType("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF");

                    // This subtype adds an ExternalId column to the shared Panel table. Rows of
                    // other panel kinds leave it null.
                    b.Property<string>("ExternalId")
                        .HasColumnType("nvarchar(16)");

                    b.HasDiscriminator().HasValue("GenesisPanel");
                });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NGC30PanelEF", b =>
                {
                    b.HasBaseType("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF");


                    b.HasDiscriminator().HasValue("NGC30Panel");
                });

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

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.CircuitEF", b =>
                {
                    // Each circuit must have a Controller, listed in the controller's Circuits
                    // collection. Restrict makes the database reject deleting a controller that
                    // still has circuits, rather than cascading.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", "Controller")
                        .WithMany("Circuits")
                        .HasForeignKey("ControllerId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    // LimiterDevice and ProcessTag are optional references with no collection on
                    // the other side.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", "LimiterDevice")
                        .WithMany()
                        .HasForeignKey("LimiterDeviceId");

                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ProcessTagEF", "ProcessTag")
                        .WithMany()
                        .HasForeignKey("ProcessTagId");
                });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", b =>
                {
                    // A controller needs a NetworkDevice, and deleting a network device that still
                    // has controllers is rejected rather than cascaded.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NetworkDeviceEF", "NetworkDevice")
                        .WithMany()
                        .HasForeignKey("NetworkDeviceId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    // Panel is optional for a controller and lists its controllers in its
                    // Controllers collection.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF", "Panel")
                        .WithMany("Controllers")
                        .HasForeignKey("PanelId");
                });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NetworkDeviceEF", b =>
                {
                    // Location is optional for a network device, which is why LocationId is
                    // nullable in the entity above.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.LocationEF", "Location")
                        .WithMany()
                        .HasForeignKey("LocationId");
                });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF", b =>
                {
                    // A panel's NetworkDevice link is optional and has no collection on the
                    // network device side.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NetworkDeviceEF", "NetworkDevice")
                        .WithMany()
                        .HasForeignKey("NetworkDeviceId");
                });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.SensorEF", b =>
                {
                    // A sensor requires its Circuit, listed in the circuit's Sensors collection,
                    // and deleting a circuit that still has sensors is rejected.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.CircuitEF", "Circuit")
                        .WithMany("Sensors")
                        .HasForeignKey("CircuitId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    // A sensor may belong to a DTM, which exposes its sensors through the RTDs
                    // collection.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.DTMEF", "Dtm")
                        .WithMany("RTDs")
                        .HasForeignKey("DtmId");
                });
#pragma warning restore 612, 618
        }
    }
}
