/*
 * Up and Down each rewrite the SQL Server stored procedure procCircuitAlarmReport with ALTER
 * PROCEDURE through migrationBuilder.Sql, so the procedure must already exist before either runs.
 * The procedure first finds the device setting that matches the alarm type and was in effect at
 * the event time, and gathers sensor readings from funGetSensorReadingsForDevice. It then inserts
 * one CircuitAlarmReport row, built by walking from Location through NetworkDevice, Controller,
 * the optional Panel and Circuit to the Device. After that it uses SCOPE_IDENTITY to find the new
 * row and stamps it with the state timestamp and the device's latest note. The two scripts are the
 * same except for the location and panel column names in that insert.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Migrations
{
    /// <inheritdoc />
    public partial class Update_procCircuitAlarmReport : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The setting lookup strips "Alarm" or "High" from SettingType, so TemperatureAlarm
            // and HighTemperature both match an @alarmType of Temperature. A null EndDate counts
            // as open up to now, and the match with the latest StartDate supplies the unit and
            // threshold. The reported value comes from the batch row whose absolute Diff is
            // smallest. SensorReadings joins each row as value,diff separated by semicolons: rows
            // (12.50,-3) and (13.00,4) give "12.50,-3;13.00,4". A controller without a panel
            // supplies its own id and name for the panel columns. When the joins match nothing, no
            // report row is inserted.
            migrationBuilder.Sql(
                """
                
                ALTER procedure [dbo].[procCircuitAlarmReport] @deviceId uniqueidentifier, @alarmType varchar(50), @alarmState varchar(50), @DeviceIndex int, @eventDate datetime, @createdBy varchar(50) as
                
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
                							 CAST(ReadingValue AS VARCHAR(5)) + ',' + 
                							 CAST(Diff AS VARCHAR(10))
                	FROM @sensorReadingBatch;
                
                	-- Remove the last semicolon if needed
                	IF RIGHT(@sensorReadings, 1) = ';'
                	BEGIN
                		SET @sensorReadings = LEFT(@sensorReadings, LEN(@sensorReadings) - 1);
                	END
                
                
                	insert into CircuitAlarmReport(LocationId, LocationName, PanelId, PanelName, CircuitId, CircuitName, ControllerId, ControllerName, ControllerType, AlarmType, AlarmThreshold, Unit, SensorValue, ThresholdSensorValueDelta, SensorReadings, DeviceIndex)	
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
                
                """);              
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // This restores the earlier body, which inserts into columns named Location and Panel
            // rather than LocationName and PanelName. A rollback therefore needs
            // CircuitAlarmReport to have those older columns when the procedure runs. The state
            // mapping and note handling are the same as in Up. Acknowledging and Clearing both set
            // AcknowledgingState, and Acknowledged also records @createdBy in AlarmUserAcked. Any
            // other state leaves all four state columns unset.
            migrationBuilder.Sql(
                    """
                
                ALTER procedure [dbo].[procCircuitAlarmReport] @deviceId uniqueidentifier, @alarmType varchar(50), @alarmState varchar(50), @DeviceIndex int, @eventDate datetime, @createdBy varchar(50) as
                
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
                							 CAST(ReadingValue AS VARCHAR(5)) + ',' + 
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
                
                """);
            
        }
    }
}
