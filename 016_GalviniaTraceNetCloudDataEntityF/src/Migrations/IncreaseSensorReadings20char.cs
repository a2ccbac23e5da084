/*
 * Widens the stored precision of circuit alarm report values on SQL Server and reinstalls the
 * database code that fills those reports from live alarm changes. Up changes four
 * CircuitAlarmReport columns, then recreates, in dependency order, a table-valued function that
 * gathers sensor readings near an alarm, a procedure that inserts one report row per alarm, and
 * insert and update triggers on LiveAlarm that call the procedure or update the latest report row.
 * Each object script drops any existing definition before creating the new one, so it can run over
 * an earlier version. Down recreates the same four objects with narrower numeric types and
 * STRING_AGG-built reading lists. BuildTargetModel records the entity model this migration
 * targets.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Migrations
{
    /// <summary>
    /// DbContext binds this migration to EFContext. EF Core sorts migrations by the id string in
    /// the Migration attribute and writes that id to the migrations history table once Up has run.
    /// </summary>
    [DbContext(typeof(EFContext))]
    [Migration("20230721212844_IncreaseSensorReadings20char")]
    public class IncreaseSensorReadings20char : Migration
    {
        /// <summary>
        /// Widens three CircuitAlarmReport numeric columns to numeric(30,2), which keeps two
        /// decimal places and up to 28 digits before the point. A value such as 1234567.89 fits,
        /// where the numeric(7,2) variables of the Down scripts stop at 99999.99. SensorReadings
        /// becomes nvarchar(max) so it can hold the full ';'-joined list that the procedure and
        /// update trigger build, also as nvarchar(max). These statements run first in Up because
        /// the recreated objects write values of these widths into the columns.
        /// </summary>
        private const string _tableModifications = @"
			ALTER TABLE CircuitAlarmReport 
			ALTER COLUMN SensorValue numeric(30,2);

			ALTER TABLE CircuitAlarmReport 
			ALTER COLUMN AlarmThreshold numeric(30,2);

			ALTER TABLE CircuitAlarmReport 
			ALTER COLUMN ThresholdSensorValueDelta numeric(30,2);

			ALTER TABLE CircuitAlarmReport 
			ALTER COLUMN SensorReadings nvarchar(max);
		";

        /// <summary>
        /// Table-valued function used by the procedure and the update trigger to collect readings
        /// around an alarm. The alarm type picks the ReadingHistory type: Temperature* names give
        /// 3, Current* names give 1, GroundCurrent* names give 2, and anything else gives 0. The
        /// device's row with a null EndDate has its hex ExternalId turned into a bigint to match
        /// ReadingHistory, e.g. '01F4' becomes 0x01F4 and then 500. Readings whose datediff in
        /// minutes from the event is at most 10 either way are returned. ReadingValue is cast to
        /// decimal(30,2), and Diff is in milliseconds, negative for earlier readings: a reading 30
        /// s early gives -30000.
        /// </summary>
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
        /// Down form of the same function, with the same type mapping, ExternalId conversion and
        /// ten-minute window. Its result column is decimal(5,2), which holds at most 999.99, and
        /// ReadingValue is inserted without an explicit cast, so SQL Server converts each float
        /// reading as it enters the result table. The Down procedure and trigger fill decimal(5,2)
        /// table variables from this function with select *, which matches columns by position. The
        /// three-column layout therefore has to stay identical across all three scripts.
        /// </summary>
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
returns @sensorReadingBatch table(ReadingId bigint, ReadingValue decimal(5,2) default 0, Diff bigint default 0)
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
		select ReadingId, ReadingValue, datediff_big(ms, @eventDate, OccurredAt) diff from cte

		return;
end

	
GO

";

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
	select * from dbo.funGetSensorReadingsForDevice(@alarmType, @deviceId, @eventDate)
	
	select top 1 @readingValue = cast(ReadingValue as numeric(30,2)) from @sensorReadingBatch where abs(diff) = (select min(abs(diff)) from @sensorReadingBatch);

	set @delta = 0
	if (@localReadingId != 0)
		set @delta = ISNULL(@readingValue, 0) - isnull(@alarmThreshold, 0)

	--select @sensorReadings = STRING_AGG(cast(ReadingValue as varchar(35)) + ',' + cast(Diff as varchar(10)), ';') from @sensorReadingBatch
	SELECT @sensorReadings = COALESCE(@sensorReadings + ';', '') + 
							 CAST(ReadingValue AS VARCHAR(5)) + ',' + 
							 CAST(Diff AS VARCHAR(10))
	FROM @sensorReadingBatch;

	-- Remove the last semicolon if needed
	IF RIGHT(@sensorReadings, 1) = ';'
	BEGIN
		SET @sensorReadings = LEFT(@sensorReadings, LEN(@sensorReadings) - 1);
	END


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

        /// <summary>
        /// Down form of the procedure. It uses numeric(7,2) threshold, delta and reading variables,
        /// a decimal(5,2) reading table and an nvarchar(2000) reading list. The list is built with
        /// STRING_AGG, which returns null when the function yields no rows, so SensorReadings is
        /// then stored as null. Location, panel, circuit and controller names are copied without
        /// the substring limits the Up form applies, and the nearest reading is assigned without a
        /// cast. Otherwise the setting lookup, join chain, state stamping and note copy are the
        /// same as in the Up procedure.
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

	declare @unit varchar(50), @alarmThreshold numeric(7,2), @lastSN bigint, @localReadingId int,  @delta numeric(7,2),
			@localExternalId bigint, @readingValue numeric(7,2), @noteText varchar(8000), @noteDate datetime, @notedBy varchar(50),
			@controllerId uniqueidentifier, @controllerName nvarchar(256), @controllerType nvarchar(32), @sensorReadings nvarchar(2000)
				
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
	
	declare @sensorReadingBatch table(ReadingId bigint, ReadingValue decimal(5,2) default 0, Diff bigint default 0)
	
	insert into @sensorReadingBatch
	select * from dbo.funGetSensorReadingsForDevice(@alarmType, @deviceId, @eventDate)
	
	select top 1 @readingValue = ReadingValue from @sensorReadingBatch where abs(diff) = (select min(abs(diff)) from @sensorReadingBatch);

	set @delta = 0
	if (@localReadingId != 0)
		set @delta = ISNULL(@readingValue, 0) - isnull(@alarmThreshold, 0)

	select @sensorReadings = STRING_AGG(cast(ReadingValue as varchar(5)) + ',' + cast(Diff as varchar(10)), ';') from @sensorReadingBatch

	insert into CircuitAlarmReport(LocationId, Location, PanelId, Panel, CircuitId, CircuitName, ControllerId, ControllerName, ControllerType, AlarmType, AlarmThreshold, Unit, SensorValue, ThresholdSensorValueDelta, SensorReadings, DeviceIndex)	
	select l.LocationId, l.Name, p.PanelId, p.Name, ci.CircuitId, ci.CircuitName, c.ControllerId, c.Name, c.ControllerType, @alarmType, isnull(@alarmThreshold, 0), ISNULL(@unit, ''), ISNULL(@readingValue, 0), @delta, @sensorReadings, @DeviceIndex from Location l 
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
	select @noteText = NoteText, @noteDate = NoteDate, @notedBy = NotedBy from noteCte where NoteDate = (select max(NoteDate) from noteCte);

	update CircuitAlarmReport set RecentCircuitNote = @noteText, NoteDateTime = @noteDate, NotedBy = @notedBy where Id = @lastSN

	
end

GO

";

        /// <summary>
        /// Update trigger on LiveAlarm. It reads the new state from inserted and the old one from
        /// deleted. Before any branch runs, it takes the highest CircuitAlarmReport Id for the same
        /// circuit, alarm type and device index. Active, Acknowledging/Clearing or Acknowledged
        /// reached from Normal execute procCircuitAlarmReport to create a new report. Otherwise the
        /// matching timestamp on that Id is set, and Active entered from a state other than Active
        /// or Normal also clears both acknowledgement times. Normal stamps NormalState. Finally,
        /// the note fields and SensorReadings of that same Id are refreshed; an error in the try
        /// block goes to the empty catch.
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
	select * from dbo.funGetSensorReadingsForDevice(@alarmType, @deviceId, @eventDate)

	--select @sensorReadings = STRING_AGG(cast(ReadingValue as varchar(35)) + ',' + cast(Diff as varchar(10)), ';') from @sensorReadingBatch
	SELECT @sensorReadings = COALESCE(@sensorReadings + ';', '') + 
							 CAST(ReadingValue AS VARCHAR(5)) + ',' + 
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
        /// Down form of the update trigger. It uses the same branch table, except that Active
        /// entered from a state other than Normal only stamps ActiveState and leaves the
        /// acknowledgement times in place. It has no savepoint or try/catch, so an error raised by
        /// the procedure or by an update propagates to the statement that changed LiveAlarm. Its
        /// reading table is decimal(5,2), and the list is built with STRING_AGG into
        /// nvarchar(2000), matching the Down function and procedure.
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

	declare @deviceId uniqueidentifier, @alarmType varchar(50), @alarmState varchar(50), @eventDate datetime, @reportEventDate datetime,
			@unit varchar(50), @alarmThreshold numeric(7,2), @lastSN bigint, @createdBy varchar(50), @previousAlarmType varchar(50), @previousAlarmState varchar(50),
			@noteText varchar(8000), @noteDate datetime, @notedBy varchar(50), @DeviceIndex int, @sensorReadings nvarchar(2000)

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
				update CircuitAlarmReport set ActiveState = @eventDate where Id = @lastSN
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

	declare @sensorReadingBatch table(ReadingId bigint, ReadingValue decimal(5,2) default 0, Diff bigint default 0)
	
	insert into @sensorReadingBatch
	select * from dbo.funGetSensorReadingsForDevice(@alarmType, @deviceId, @eventDate)

	select @sensorReadings = STRING_AGG(cast(ReadingValue as varchar(5)) + ',' + cast(Diff as varchar(10)), ';') from @sensorReadingBatch

	update CircuitAlarmReport set RecentCircuitNote = @noteText, NoteDateTime = @noteDate, NotedBy = @notedBy, SensorReadings = @sensorReadings 
	where Id = @lastSN

end
GO

ALTER TABLE [dbo].[LiveAlarm] ENABLE TRIGGER [circuit_alarm_report_onUpdate]
GO
";

        /// <summary>
        /// After-insert trigger on LiveAlarm. It passes the new alarm's device, type, state, device
        /// index, event date and CreatedBy to procCircuitAlarmReport, so each insert calls the
        /// procedure whatever the initial state. The call runs inside a try block after a savepoint
        /// named InsertSaveHere, and the catch block is empty, so an error from the procedure is
        /// not raised again. Because it executes the procedure, Up creates the procedure before
        /// this trigger. The script ends by enabling the trigger on LiveAlarm.
        /// </summary>
        private const string _insertTrigger = @"IF EXISTS(SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[circuit_alarm_report_onInsert]') AND type IN (N'TR'))
BEGIN
	DROP TRIGGER [dbo].[circuit_alarm_report_onInsert]
END
GO




CREATE trigger [dbo].[circuit_alarm_report_onInsert] 
on [dbo].[LiveAlarm]  
after insert 
as 
begin
	set nocount on;
	SET XACT_ABORT OFF; 
begin try
	SAVE TRANSACTION InsertSaveHere; 

	declare @deviceId uniqueidentifier, @alarmType varchar(50), @alarmState varchar(50), @eventDate datetime, @createdBy varchar(50), @DeviceIndex int

	select @deviceId = DeviceId, @alarmType = AlarmType, @alarmState = AlarmState, @eventDate = EventDate, @DeviceIndex = DeviceIndex, @CreatedBy = CreatedBy from inserted

	exec procCircuitAlarmReport @deviceId, @alarmType, @alarmState, @DeviceIndex, @eventDate, @createdBy
end try

begin catch
end catch
end

GO

ALTER TABLE [dbo].[LiveAlarm] ENABLE TRIGGER [circuit_alarm_report_onInsert]
GO


";

        /// <summary>
        /// This restores the insert trigger body without the savepoint and catch block.
        /// </summary>
        private const string _insertTriggerRollback = @"IF EXISTS(SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[circuit_alarm_report_onInsert]') AND type IN (N'TR'))
BEGIN
	DROP TRIGGER [dbo].[circuit_alarm_report_onInsert]
END
GO




CREATE trigger [dbo].[circuit_alarm_report_onInsert] 
on [dbo].[LiveAlarm]  
after insert 
as 
begin
	set nocount on;

	declare @deviceId uniqueidentifier, @alarmType varchar(50), @alarmState varchar(50), @eventDate datetime, @createdBy varchar(50), @DeviceIndex int

	select @deviceId = DeviceId, @alarmType = AlarmType, @alarmState = AlarmState, @eventDate = EventDate, @DeviceIndex = DeviceIndex, @CreatedBy = CreatedBy from inserted

	exec procCircuitAlarmReport @deviceId, @alarmType, @alarmState, @DeviceIndex, @eventDate, @createdBy
end

GO

ALTER TABLE [dbo].[LiveAlarm] ENABLE TRIGGER [circuit_alarm_report_onInsert]
GO


";

        /// <summary>
        /// Runs the scripts in dependency order: column changes first, then the function, then the
        /// procedure that selects from the function, then the two triggers that execute the
        /// procedure. Every CREATE FUNCTION, PROCEDURE or TRIGGER must start its own SQL Server
        /// batch, which is why each script separates the drop and the create with GO.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Runs before the object scripts, because the new procedure and update trigger write
            // numeric(30,2) and nvarchar(max) values into these columns.
            migrationBuilder.Sql(_tableModifications);
            // The function's decimal(30,2) ReadingValue column must line up by position with the
            // table variables that the procedure and update trigger fill using select *.
            migrationBuilder.Sql(_upSqlFunction);
            // Created after the function it reads from and before the two triggers that execute
            // it.
            migrationBuilder.Sql(_upSqlProc);
            // Replaces the insert trigger with the version that uses the savepoint and the empty
            // catch, and re-enables it on LiveAlarm.
            migrationBuilder.Sql(_insertTrigger);
            // Created last, because this trigger both executes the procedure and reads the
            // function directly.
            migrationBuilder.Sql(_upTriggerSql);
        }

        /// <summary>
        /// Recreates only the function, the procedure and the two triggers, in the same order as
        /// Up. The column types set by Up's first script are left in place.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Restores the decimal(5,2) result table that the Down procedure's and Down trigger's
            // table variables match by position.
            migrationBuilder.Sql(_downSqlFunction);
            // Brings back numeric(7,2) variables and STRING_AGG; it is created before the triggers
            // that execute it.
            migrationBuilder.Sql(_downSqlProc);
            // With this trigger body, an error from the procedure fails the LiveAlarm insert that
            // fired the trigger.
            migrationBuilder.Sql(_insertTriggerRollback);
            // Created last; it reads the Down function's decimal(5,2) rows and calls the Down
            // procedure.
            migrationBuilder.Sql(_downTriggerSql);
        }

        /// <summary>
        /// Describes the entity model this migration targets. It names every entity type by string,
        /// so the snapshot does not depend on the current entity classes compiling or matching.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // Model-wide settings: identifiers are limited to 128 characters, and integer keys
            // marked with the identity strategy are generated by SQL Server on insert.
            modelBuilder
                .HasAnnotation("ProductVersion", "3.1.4")
                .HasAnnotation("Relational:MaxIdentifierLength", 128)
                .HasAnnotation("SqlServer:ValueGenerationStrategy", Microsoft.EntityFrameworkCore.Metadata.SqlServerValueGenerationStrategy.IdentityColumn);

            // Alarm keeps a separate single-column index on AlarmState, AlarmType and ExternalId.
            // Here ExternalId is an nvarchar(16) string, unlike the bigint ExternalId in
            // ReadingHistory.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.AlarmEF", b =>
                {
                    // ValueGeneratedOnAdd together with the identity strategy means EF leaves this
                    // key for the database to assign when a row is inserted.
                    b.Property<long>("AlarmId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", Microsoft.EntityFrameworkCore.Metadata.SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("AlarmState")
                        .HasColumnType("nvarchar(48)");

                    b.Property<string>("AlarmType")
                        .HasColumnType("nvarchar(48)");

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    // tinyint maps to byte, so DeviceIndex ranges from 0 to 255.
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

            // Circuit is the base of a table-per-hierarchy mapping, and the required Discriminator
            // column holds 'Circuit' for this base type. The alarm procedure joins CircuitId to
            // Device.DeviceId, so a circuit's key doubles as its device identity.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.CircuitEF", b =>
                {
                    b.Property<Guid>("CircuitId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    // The Up procedure copies at most the first 255 characters of this name into
                    // the report.
                    b.Property<string>("CircuitName")
                        .HasColumnType("nvarchar(1028)");

                    b.Property<int>("CircuitNumber")
                        .HasColumnType("int");

                    // Required owning controller; the relationship configured near the end of the
                    // model uses Restrict, so deleting a controller is not cascaded to its
                    // circuits.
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

                    // Optional second link to a controller, configured below as LimiterDevice. It
                    // is separate from the owning ControllerId and has no inverse collection.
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

            // Controllers sit in the middle of the join chain the alarm procedure walks: Location,
            // NetworkDevice, Controller, optional Panel, then Circuit and its Device row.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", b =>
                {
                    b.Property<Guid>("ControllerId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("ControllerSubType")
                        .HasColumnType("nvarchar(32)");

                    // Required, up to 32 characters; the Up procedure copies the first 31
                    // characters into the report's ControllerType.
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

                    // Nullable, which is why the procedure reaches Panel with a left join: a
                    // controller without a panel still produces a report row, with null panel
                    // fields.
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

            // Key-only entity; sensors refer to it through their optional DtmId, and it exposes
            // the RTDs collection configured at the end of the model.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.DTMEF", b =>
                {
                    b.Property<Guid>("DtmId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.HasKey("DtmId");

                    b.ToTable("DTM");
                });

            // Device rows are versioned by StartDate and EndDate under a non-unique DeviceId
            // index, so one DeviceId can own several rows. The function and procedure read only
            // the row whose EndDate is null.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.DeviceEF", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", Microsoft.EntityFrameworkCore.Metadata.SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<Guid>("DeviceId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("DeviceType")
                        .HasColumnType("nvarchar(32)");

                    // Null marks the current row for a DeviceId; both the function's ExternalId
                    // lookup and the procedure's circuit join filter on EndDate is null.
                    b.Property<DateTimeOffset?>("EndDate")
                        .HasColumnType("datetimeoffset");

                    // Required hex text; the function prefixes it with 0x and converts it to the
                    // bigint stored in ReadingHistory, e.g. '01F4' gives 500. Sixteen hex digits
                    // fill the eight bytes of a bigint.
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

            // Settings are also time-windowed. Among rows whose StartDate to EndDate window covers
            // the event, with an open EndDate running to the current time, the procedure takes the
            // one with the latest StartDate.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.DeviceSettingEF", b =>
                {
                    b.Property<long>("SettingId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", Microsoft.EntityFrameworkCore.Metadata.SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    // Stored as text, but the procedure assigns it to a numeric(30,2) threshold,
                    // so it must hold a number for that assignment to succeed.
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

                    // Matched against the alarm type after 'Alarm' or 'High' is removed; for
                    // example, 'CurrentHighAlarm' minus 'Alarm' equals 'CurrentHigh'.
                    b.Property<string>("SettingType")
                        .HasColumnType("nvarchar(48)");

                    // Becomes the report's Unit, or an empty string when no setting matched the
                    // alarm.
                    b.Property<string>("SettingUnit")
                        .HasColumnType("nvarchar(32)");

                    b.Property<DateTimeOffset>("StartDate")
                        .HasColumnType("datetimeoffset");

                    b.HasKey("SettingId");

                    b.HasIndex("DeviceId")
                        .HasName("IX_DeviceSetting_DeviceId");

                    b.HasIndex("EndDate")
                        .HasName("IX_DeviceSetting_EndDate");

                    b.HasIndex("StartDate")
                        .HasName("IX_DeviceSetting_StartDate");

                    b.ToTable("DeviceSetting");
                });

            // Keyed by an identity Id, with FirmwareInfoId as a separately indexed Guid;
            // FirmwareUpdateProgress holds a column of the same name and type.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.FirmwareInfoEF", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", Microsoft.EntityFrameworkCore.Metadata.SqlServerValueGenerationStrategy.IdentityColumn);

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

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.FirmwareUpdateProgressEF", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", Microsoft.EntityFrameworkCore.Metadata.SqlServerValueGenerationStrategy.IdentityColumn);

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

                    // smallint maps to short, so Progress ranges from -32768 to 32767.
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

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.IsoEF", b =>
                {
                    b.Property<long>("IsoId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", Microsoft.EntityFrameworkCore.Metadata.SqlServerValueGenerationStrategy.IdentityColumn);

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

            // LiveAlarm is the table both triggers are attached to, so every insert or update of
            // its rows runs the report logic in the scripts above.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.LiveAlarmEF", b =>
                {
                    b.Property<long>("LiveAlarmId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", Microsoft.EntityFrameworkCore.Metadata.SqlServerValueGenerationStrategy.IdentityColumn);

                    // The triggers and procedure compare this against 'Active', 'Acknowledging',
                    // 'Clearing', 'Acknowledged' and 'Normal'. Any other value matches no state
                    // branch, so no timestamp is set.
                    b.Property<string>("AlarmState")
                        .HasColumnType("nvarchar(48)");

                    // Read into varchar(50) in the triggers and varchar(64) in the function. Only
                    // the temperature, current and ground-current names listed in the function
                    // select a nonzero reading type.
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

                    // Stored as datetimeoffset, but the triggers and procedure carry it as
                    // datetime, which keeps the clock time and drops the offset. Report timestamps
                    // and the function's reading window use that converted value.
                    b.Property<DateTimeOffset>("EventDate")
                        .HasColumnType("datetimeoffset");

                    // The update trigger passes this as @createdBy, which ends up in
                    // AlarmUserAcked when the state becomes Acknowledged; the insert trigger
                    // passes CreatedBy instead.
                    b.Property<string>("LastUpdatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset?>("LastUpdatedDate")
                        .HasColumnType("datetimeoffset");

                    b.HasKey("LiveAlarmId");

                    b.ToTable("LiveAlarm");
                });

            // Holds Value as float with ReadingType and Unit as strings, unlike ReadingHistory,
            // which stores both as tinyint codes.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.LiveReadingEF", b =>
                {
                    b.Property<long>("LiveReadingId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", Microsoft.EntityFrameworkCore.Metadata.SqlServerValueGenerationStrategy.IdentityColumn);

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

            // Names are required and unique. The procedure reports only locations with a null
            // TerminateDate and copies at most the first 49 characters of the name.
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

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.MessageEF", b =>
                {
                    b.Property<long>("MessageId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", Microsoft.EntityFrameworkCore.Metadata.SqlServerValueGenerationStrategy.IdentityColumn);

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

            // The optional LocationId links a network device to its location; the procedure's
            // inner join from Location skips network devices without one.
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

            // A device can have several notes. The procedure and update trigger copy only the one
            // with the latest computed note date, and leave the report's note fields null when the
            // device has none.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NotesEF", b =>
                {
                    b.Property<long>("NoteId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", Microsoft.EntityFrameworkCore.Metadata.SqlServerValueGenerationStrategy.IdentityColumn);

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

                    b.HasIndex("DeviceId")
                        .HasName("IX_Notes_DeviceId");

                    b.ToTable("Notes");
                });

            // Panel is the base of a second table-per-hierarchy mapping. The panel subtypes near
            // the end of the model share this table and differ by Discriminator value.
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

            // Has a required, unique name and a TerminateDate; circuits refer to it through their
            // optional ProcessTagId.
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

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ReadingEF", b =>
                {
                    b.Property<long>("ReadingId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", Microsoft.EntityFrameworkCore.Metadata.SqlServerValueGenerationStrategy.IdentityColumn);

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

            // ReadingHistory is the table the function searches, matching on the converted device
            // ExternalId, a reading type code and OccurredAt.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ReadingHistoryEF", b =>
                {
                    b.Property<long>("ReadingId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", Microsoft.EntityFrameworkCore.Metadata.SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<byte>("DeviceIndex")
                        .HasColumnType("tinyint");

                    // bigint, so the function converts the device's hex string before comparing.
                    b.Property<long>("ExternalId")
                        .HasColumnType("bigint");

                    b.Property<DateTimeOffset>("OccurredAt")
                        .HasColumnType("datetimeoffset");

                    // Codes 1, 2 and 3 are the ones the function derives from alarm type names; 0
                    // is used for any other alarm type.
                    b.Property<byte>("ReadingType")
                        .HasColumnType("tinyint");

                    // Stored as float; the Up function casts it to decimal(30,2), rounding to two
                    // places, so 12.345678 becomes 12.35.
                    b.Property<double>("ReadingValue")
                        .HasColumnType("float");

                    b.Property<byte>("Unit")
                        .HasColumnType("tinyint");

                    b.HasKey("ReadingId");

                    // The index leads with ExternalId and ReadingType, the two equality filters
                    // the function applies. It includes ReadingValue and Unit, so the value can be
                    // read from the index itself.
                    b.HasIndex("ExternalId", "ReadingType", "DeviceIndex", "OccurredAt")
                        .HasName("IX_ReadingHistory_ExternalId_ReadingType_DeviceIndex_OccurredAt")
                        .HasAnnotation("SqlServer:Include", new[] { "ReadingValue", "Unit" });

                    b.ToTable("ReadingHistory");
                });

            // Each sensor must belong to a circuit and may belong to a DTM at an integer
            // DtmAddress.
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

            // Standalone table with a Guid key and no relationships configured in this model.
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

            // Stored in the Panel table with Discriminator 'AccutronPanel' and adds no columns of
            // its own.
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

            // The only panel subtype with its own column: a nullable ExternalId that rows of other
            // panel types leave null in the shared table.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.GenesisPanelEF", b =>
                {
                    b.HasBaseType("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF");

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

            // The required Controller link uses Restrict and fills the controller's Circuits
            // collection. The LimiterDevice and ProcessTag links are optional, with no inverse
            // navigation, and keep the default delete behavior.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.CircuitEF", b =>
                {
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", "Controller")
                        .WithMany("Circuits")
                        .HasForeignKey("ControllerId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", "LimiterDevice")
                        .WithMany()
                        .HasForeignKey("LimiterDeviceId");

                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ProcessTagEF", "ProcessTag")
                        .WithMany()
                        .HasForeignKey("ProcessTagId");
                });

            // NetworkDevice is required and uses Restrict with no inverse collection; Panel is
            // optional and fills the panel's Controllers collection.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", b =>
                {
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NetworkDeviceEF", "NetworkDevice")
                        .WithMany()
                        .HasForeignKey("NetworkDeviceId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF", "Panel")
                        .WithMany("Controllers")
                        .HasForeignKey("PanelId");
                });

            // Optional location for each network device, with no navigation back from Location.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NetworkDeviceEF", b =>
                {
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.LocationEF", "Location")
                        .WithMany()
                        .HasForeignKey("LocationId");
                });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF", b =>
                {
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NetworkDeviceEF", "NetworkDevice")
                        .WithMany()
                        .HasForeignKey("NetworkDeviceId");
                });

            // Circuit is required, uses Restrict and fills the circuit's Sensors collection; the
            // optional Dtm link fills the DTM's RTDs collection.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.SensorEF", b =>
                {
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.CircuitEF", "Circuit")
                        .WithMany("Sensors")
                        .HasForeignKey("CircuitId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.DTMEF", "Dtm")
                        .WithMany("RTDs")
                        .HasForeignKey("DtmId");
                });
#pragma warning restore 612, 618
        }
    }
}
