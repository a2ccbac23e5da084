/*
 * Replaces two SQL Server objects through raw SQL scripts held in constants: a table-valued
 * function that returns one device's readings near an alarm's event time, and a procedure that
 * writes CircuitAlarmReport rows from settings, those readings and notes, calling the function
 * along the way. Up and Down each recreate both objects, function first, then procedure. The Up
 * bodies cast the float ReadingValue to decimal explicitly and build the reading list by string
 * concatenation. The Down bodies restore an implicit conversion and STRING_AGG.
 */
using Microsoft.EntityFrameworkCore.Migrations;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Migrations
{
    public partial class ConvertFloatReadingToNumberic : Migration
    {
        /// <summary>
        /// The function maps the alarm type to a ReadingType code: temperature alarms to 3, current
        /// alarms to 1, ground current alarms to 2, anything else to 0. It then turns the active
        /// Device row's ExternalId from hex text into a bigint, so 'FF' becomes 0xFF and then 255,
        /// and returns the matching ReadingHistory rows whose minute boundaries lie at most 10 from
        /// the event. Each row carries a signed Diff in milliseconds. If no Device row has a null
        /// EndDate, the id stays null and the table comes back empty.
        /// </summary>
        const string _upSqlFunction = @"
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
		select ReadingId, cast(ReadingValue as decimal(5,2)), datediff_big(ms, @eventDate, OccurredAt) diff from cte

		return;
end

	
GO

";
        /// <summary>
        /// Identical to the Up function except for the final select, which inserts the float
        /// ReadingValue straight into the decimal(5,2) column and leaves SQL Server to convert it
        /// implicitly.
        /// </summary>
        const string _downSqlFunction = @"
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

        /// <summary>
        /// The procedure finds the threshold setting by stripping 'Alarm' or 'High' from
        /// SettingType, so 'TemperatureHighAlarm' matches 'TemperatureHigh'. The setting must be
        /// valid at the event date, with a null EndDate treated as now, and among those the latest
        /// StartDate wins. The reported value is the reading with the smallest absolute Diff.
        /// SensorReadings joins pairs as value,diff separated by ';': readings 12.50 at -30000 and
        /// 13.00 at 60000 give '12.50,-30000;13.00,60000'. The COALESCE keeps the first item free
        /// of a leading separator.
        /// </summary>
        const string _upSqlProc = @"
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
	
	select top 1 @readingValue = cast(ReadingValue as numeric(7,2)) from @sensorReadingBatch where abs(diff) = (select min(abs(diff)) from @sensorReadingBatch);

	set @delta = 0
	if (@localReadingId != 0)
		set @delta = ISNULL(@readingValue, 0) - isnull(@alarmThreshold, 0)

	--select @sensorReadings = STRING_AGG(cast(ReadingValue as varchar(10)) + ',' + cast(Diff as varchar(10)), ';') from @sensorReadingBatch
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
		select NoteText, case when LastUpdatedDate is null then CreatedDate else LastUpdatedDate end as NoteDate, 
			case when LastUpdatedBy is null then CreatedBy else LastUpdatedBy end as NotedBy 
		from Notes
		where DeviceId = @deviceId
    )
	select @noteText = NoteText, @noteDate = NoteDate, @notedBy = NotedBy from noteCte where NoteDate = (select max(NoteDate) from noteCte);

	update CircuitAlarmReport set RecentCircuitNote = @noteText, NoteDateTime = @noteDate, NotedBy = @notedBy where Id = @lastSN

	
end

GO

";
        /// <summary>
        /// Same flow as the Up procedure, with two differences: the closest reading is assigned
        /// without a cast to numeric(7,2), and the list is built with STRING_AGG, which SQL Server
        /// supports only from its 2017 release onward.
        /// </summary>
        const string _downSqlProc = @"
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
		select NoteText, case when LastUpdatedDate is null then CreatedDate else LastUpdatedDate end as NoteDate, 
			case when LastUpdatedBy is null then CreatedBy else LastUpdatedBy end as NotedBy 
		from Notes
		where DeviceId = @deviceId
    )
	select @noteText = NoteText, @noteDate = NoteDate, @notedBy = NotedBy from noteCte where NoteDate = (select max(NoteDate) from noteCte);

	update CircuitAlarmReport set RecentCircuitNote = @noteText, NoteDateTime = @noteDate, NotedBy = @notedBy where Id = @lastSN

	
end

GO

";

        /// <summary>
        /// The function is recreated before the procedure that selects from it, so the procedure is
        /// compiled against the new function body.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Each script holds GO separators, because CREATE FUNCTION and CREATE PROCEDURE must
            // each start their own batch; the SQL Server migrations generator splits the script
            // into batches on those lines.
            migrationBuilder.Sql(_upSqlFunction);
            // The procedure inserts the report row, reads its new Id through SCOPE_IDENTITY, then
            // stamps the column that matches the alarm state: Active, Acknowledging or Clearing,
            // Acknowledged (which also records the acknowledging user), or Normal. Any other state
            // leaves all four state columns unset. The row also gets the device's most recent
            // note, dated by LastUpdatedDate when present and by CreatedDate otherwise.
            migrationBuilder.Sql(_upSqlProc);
        }

        /// <summary>
        /// Down rolls back by recreating both objects from the earlier scripts rather than by
        /// dropping them.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The same order as Up applies here, so the procedure is rebuilt only after the
            // function it reads from.
            migrationBuilder.Sql(_downSqlFunction);
            migrationBuilder.Sql(_downSqlProc);
        }
    }
}
