/*
 * Extends the CircuitAlarmReport table with controller, location, panel, device-index and
 * sensor-reading columns, and replaces the stored procedure and the two LiveAlarm triggers that
 * fill that table. Up runs four raw SQL scripts in a fixed order: the column additions, then the
 * procedure that writes those columns, then the insert and update triggers that call the procedure
 * with its new DeviceIndex argument. Down drops the columns and re-creates the earlier procedure
 * and triggers, whose five-argument calls match each other again. BuildTargetModel records the
 * entity model that holds after this migration, while the report table is touched here only
 * through the SQL strings.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Migrations
{
    /// <summary>
    /// Binds the migration to EFContext, so the migration tools apply it to that context's
    /// database. The id string fixes its place in the ordered migration history and is recorded
    /// there once the migration has been applied.
    /// </summary>
    [DbContext(typeof(EFContext))]
    [Migration("20220916161129_CircuitAlarmReportModification")]
    public class CircuitAlarmReportModification : Migration
    {
        /// <summary>
        /// Adds seven nullable columns in one ALTER statement. No defaults are given, so every
        /// existing report row gets NULL in each new column. ControllerType has the same
        /// nvarchar(32) size as Controller.ControllerType in the model below, which is where the
        /// procedure copies it from.
        /// </summary>
        private const string _sql_modifyTable = @"alter table CircuitAlarmReport 
                                        add ControllerId uniqueidentifier, 
                                        ControllerName nvarchar(256), 
                                        ControllerType nvarchar(32),
                                        LocationId uniqueidentifier,
                                        PanelId uniqueidentifier,
                                        DeviceIndex int,
                                        SensorReadings nvarchar(2000)";

        /// <summary>
        /// Builds one report row for an alarm event on a circuit, in a fixed order of steps. It
        /// takes the threshold and unit from DeviceSetting, turns the device's hex ExternalId into
        /// the bigint key used by ReadingHistory, and maps the alarm type to a reading type. It
        /// then gathers readings near the event, inserts the report row, and stamps the state and
        /// note columns on that row through its identity value. Any existing procedure is dropped
        /// first. The GO lines split the script into batches, because CREATE PROCEDURE must be the
        /// first statement in its batch.
        /// </summary>
        private const string _proc = @"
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
		where DeviceId = @deviceId and REPLACE(ds.SettingType, 'Alarm', '') = @alarmType and @eventDate between StartDate and isnull(EndDate, getdate())
	),
	cteSettingMaxDate as(
		select MAX(StartDate) MaxStartDate from cteSetting
       )
	select top 1  @unit = SettingUnit, @alarmThreshold = CurrentValue from cteSetting 
		where StartDate = (select top 1 MaxStartDate from cteSettingMaxDate);

	select @localExternalId = convert(bigint, convert(varbinary(16), '0x' + ExternalId, 1)) from Device where DeviceId = @deviceId and EndDate is null

	if (@alarmType = 'TemperatureLow' or @alarmType = 'TemperatureHigh' or @alarmType = 'TemperatureTrip')
		set @localReadingId = 3
	else if (@alarmType = 'CurrentLow' or @alarmType = 'CurrentHigh' or @alarmType = 'CurrentTrip')
		set @localReadingId = 1
	else if (@alarmType = 'GroundCurrentHigh' or @alarmType = 'GroundCurrentTrip')
		set @localReadingId = 2
	else
		set @localReadingId = 0
	
	create table #sensorReading(ReadingId bigint, ReadingValue decimal(5,2) default 0, Diff bigint default 0);

	;with cte as(
			select ReadingId, ReadingValue, OccurredAt from ReadingHistory 
			where ReadingType = @localReadingId and ExternalId = @localExternalId and abs(datediff(mi, @eventDate, OccurredAt)) <= 10 
		)
		insert into #sensorReading
		select ReadingId, ReadingValue, datediff_big(ms, @eventDate, OccurredAt) diff from cte --where abs(datediff_big(ss, @eventDate, OccurredAt)) <= 10000     	

	select top 1 @readingValue = ReadingValue from #sensorReading where abs(diff) = (select min(abs(diff)) from #sensorReading);

	set @delta = 0
	if (@localReadingId != 0)
		set @delta = ISNULL(@readingValue, 0) - isnull(@alarmThreshold, 0)

	--select @sensorReadings = STRING_AGG(cast(ReadingValue as varchar(5)) + ',' + cast(Diff as varchar(10)), ';') from #sensorReading

	SELECT @sensorReadings = COALESCE(@sensorReadings + ';', '') + 
							 CAST(ReadingValue AS VARCHAR(5)) + ',' + 
							 CAST(Diff AS VARCHAR(10))
	FROM #sensorReading;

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
		select NoteText, case when LastUpdatedDate is null then LastUpdatedDate else CreatedDate end as NoteDate, 
			case when LastUpdatedBy is null then LastUpdatedBy else CreatedBy end as NotedBy 
		from Notes
		where DeviceId = @deviceId
    )
	select @noteText = NoteText, @noteDate = NoteDate, @notedBy = NotedBy from noteCte where NoteDate = (select max(NoteDate) from noteCte);

	update CircuitAlarmReport set RecentCircuitNote = @noteText, NoteDateTime = @noteDate, NotedBy = @notedBy where Id = @lastSN

	drop table #sensorReading;
end


GO


";

        private const string _procRollback = @"IF OBJECT_ID('dbo.[procCircuitAlarmReport]') IS NOT NULL
BEGIN
    DROP PROCEDURE [dbo].[procCircuitAlarmReport];
END;
GO


CREATE procedure [dbo].[procCircuitAlarmReport] @deviceId uniqueidentifier, @alarmType varchar(50), @alarmState varchar(50), @eventDate datetime, @createdBy varchar(50) as

begin
	set nocount on;

	declare @unit varchar(50), @alarmThreshold numeric(7,2), @lastSN bigint, @localReadingId int,  @delta numeric(7,2),
			@localExternalId bigint, @readingValue numeric(7,2), @noteText varchar(8000), @noteDate datetime, @notedBy varchar(50)
				
	;with cteSetting as(				
		select * from DeviceSetting ds 
		where DeviceId = @deviceId and REPLACE(ds.SettingType, 'Alarm', '') = @alarmType and @eventDate between StartDate and isnull(EndDate, getdate())
	),
	cteSettingMaxDate as(
		select MAX(StartDate) MaxStartDate from cteSetting
       )
	select top 1  @unit = SettingUnit, @alarmThreshold = CurrentValue from cteSetting 
		where StartDate = (select top 1 MaxStartDate from cteSettingMaxDate);

	select @localExternalId = convert(bigint, convert(varbinary(16), '0x' + ExternalId, 1)) from Device where DeviceId = @deviceId and EndDate is null

	if (@alarmType = 'TemperatureLow' or @alarmType = 'TemperatureHigh' or @alarmType = 'TemperatureTrip')
		set @localReadingId = 3
	else if (@alarmType = 'CurrentLow' or @alarmType = 'CurrentHigh' or @alarmType = 'CurrentTrip')
		set @localReadingId = 1
	else if (@alarmType = 'GroundCurrentHigh' or @alarmType = 'GroundCurrentTrip')
		set @localReadingId = 2
	else
		set @localReadingId = 0
	
	

	;with cte as(
		select ReadingId, ReadingValue, OccurredAt from ReadingHistory 
		where ReadingType = @localReadingId and ExternalId = @localExternalId and abs(datediff(dd, @eventDate, OccurredAt)) <= 1 
	),
	cte1 as(
		select ReadingId, ReadingValue, datediff_big(ms, @eventDate, OccurredAt) diff from cte where abs(datediff_big(ss, @eventDate, OccurredAt)) <= 10000
            )
	select top 1 @readingValue = ReadingValue from cte1 where abs(diff) = (select min(abs(diff)) from cte1);

	set @delta = 0
	if (@localReadingId != 0)
		set @delta = ISNULL(@readingValue, 0) - isnull(@alarmThreshold, 0)

	insert into CircuitAlarmReport(Location, Panel, CircuitId, CircuitName, AlarmType, AlarmThreshold, Unit, SensorValue, ThresholdSensorValueDelta)	
	select l.Name, p.Name, ci.CircuitId, ci.CircuitName, @alarmType, isnull(@alarmThreshold, 0), ISNULL(@unit, ''), ISNULL(@readingValue, 0), @delta from Location l 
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
	else if (@alarmState = 'Acknowledging')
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
        /// Undoes the column script by dropping the same seven columns, one ALTER TABLE each, so
        /// any data written to them is lost on rollback. The earlier procedure and triggers that
        /// Down re-creates afterwards name none of these columns.
        /// </summary>
        private const string _sqlModifyTableRollback = @"alter table CircuitAlarmReport
drop column ControllerId;

alter table CircuitAlarmReport
drop column ControllerName;

alter table CircuitAlarmReport
drop column ControllerType;

alter table CircuitAlarmReport
drop column LocationId;

alter table CircuitAlarmReport
drop column PanelId;

alter table CircuitAlarmReport
drop column DeviceIndex;

alter table CircuitAlarmReport
drop column SensorReadings;";


        private const string _insertTrigger = @"
IF EXISTS(SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[circuit_alarm_report_onInsert]') AND type IN (N'TR'))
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

	declare @deviceId uniqueidentifier, @alarmType varchar(50), @alarmState varchar(50), @eventDate datetime, @createdBy varchar(50)

	select @deviceId = DeviceId, @alarmType = AlarmType, @alarmState = AlarmState, @eventDate = EventDate, @CreatedBy = CreatedBy from inserted

	exec procCircuitAlarmReport @deviceId, @alarmType, @alarmState, @eventDate, @createdBy
end

GO

ALTER TABLE [dbo].[LiveAlarm] ENABLE TRIGGER [circuit_alarm_report_onInsert]
GO


";


        /// <summary>
        /// AFTER UPDATE trigger on LiveAlarm. It takes the new values from inserted and the prior
        /// AlarmState from deleted, then finds the newest report row (max Id) for the same circuit,
        /// alarm type and device index. An update that leaves the state Active only refreshes
        /// ActiveState on that row, while a change into Active calls the procedure to start a new
        /// report row. Acknowledging or Clearing, Acknowledged and Normal each stamp their own
        /// column on the existing row. Acknowledged also stores LastUpdatedBy as the acking user,
        /// and any other state stamps nothing.
        /// </summary>
        private const string _updateTrigger = @"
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
			@noteText varchar(8000), @noteDate datetime, @notedBy varchar(50), @DeviceIndex int

	select @deviceId = DeviceId, @alarmType = AlarmType, @alarmState = AlarmState, @DeviceIndex = DeviceIndex, @eventDate = EventDate, @createdBy = LastUpdatedBy from inserted
	select @previousAlarmType = AlarmType, @previousAlarmState = AlarmState from deleted
	
	select @lastSN = max(Id) from CircuitAlarmReport where CircuitId = @deviceId and AlarmType = @alarmType and DeviceIndex = @DeviceIndex

	if (@alarmState = 'Active')
	begin
		if (@alarmState = @previousAlarmState)
			update CircuitAlarmReport set ActiveState = @eventDate where Id = @lastSN
		else
			exec procCircuitAlarmReport @deviceId, @alarmType, @alarmState, @DeviceIndex, @eventDate, @createdBy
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

ALTER TABLE [dbo].[LiveAlarm] ENABLE TRIGGER [circuit_alarm_report_onUpdate]
GO


";

        /// <summary>
        /// Re-created when the migration is reverted. It finds report rows by circuit and alarm
        /// type only and calls the procedure with five arguments.
        /// </summary>
        private const string _updateTrigger_Rollback = @"IF EXISTS(SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[circuit_alarm_report_onUpdate]') AND type IN (N'TR'))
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
			@noteText varchar(8000), @noteDate datetime, @notedBy varchar(50), @DeviceIndex int

	select @deviceId = DeviceId, @alarmType = AlarmType, @alarmState = AlarmState, @DeviceIndex = DeviceIndex, @eventDate = EventDate, @createdBy = LastUpdatedBy from inserted
	select @previousAlarmType = AlarmType, @previousAlarmState = AlarmState from deleted
	
	select @lastSN = max(Id) from CircuitAlarmReport where CircuitId = @deviceId and AlarmType = @alarmType

	if (@alarmState = 'Active')
	begin
		if (@alarmState = @previousAlarmState)
			update CircuitAlarmReport set ActiveState = @eventDate where Id = @lastSN
		else
			exec procCircuitAlarmReport @deviceId, @alarmType, @alarmState, @eventDate, @createdBy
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

ALTER TABLE [dbo].[LiveAlarm] ENABLE TRIGGER [circuit_alarm_report_onUpdate]
GO


";

        /// <summary>
        /// Runs the four scripts in this order, because each one depends on the one before it. The
        /// procedure inserts into the columns added first, and both triggers call the procedure
        /// with the six-argument signature created second.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.Sql(_sql_modifyTable);
            // Installs the six-argument procedure. Temperature alarm types map to reading type 3,
            // Current types to 1 and GroundCurrent types to 2; any other type maps to 0, and 0
            // also forces the stored delta to 0. Readings of that type for the device whose
            // OccurredAt lies at most ten minute boundaries from @eventDate go into
            // #sensorReading, each with its signed offset in milliseconds. The reading with the
            // smallest absolute offset supplies SensorValue. For example, at 12:00:00, readings at
            // 11:59:30 (-30000) and 12:00:10 (10000) give the 12:00:10 value.
            migrationBuilder.Sql(_proc);
            // Replaces the insert trigger so that each new LiveAlarm row reaches the procedure
            // together with its DeviceIndex.
            migrationBuilder.Sql(_insertTrigger);
            // Replaces the update trigger. It stamps an existing report row and calls the
            // procedure only when an alarm turns Active from another state. Because @lastSN still
            // holds the earlier row's Id after that call, the trigger's closing note update writes
            // to that earlier row, while the procedure fills in the note columns of the new row
            // itself.
            migrationBuilder.Sql(_updateTrigger);
        }

        /// <summary>
        /// Reverses Up. The added columns are dropped first, and then the earlier procedure and
        /// both earlier triggers are re-created, so the triggers and the procedure once again agree
        /// on the five-argument signature.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.Sql(_sqlModifyTableRollback);
            // Re-creates the earlier procedure. It writes only report columns that still exist
            // after the drops above, so the order of these two steps is safe.
            migrationBuilder.Sql(_procRollback);
            migrationBuilder.Sql(_insertTriggerRollback);
            // Restores the earlier update trigger, which finds the report row by circuit and alarm
            // type alone.
            migrationBuilder.Sql(_updateTrigger_Rollback);
        }

        /// <summary>
        /// Describes the full entity model as it stands after this migration. EF Core uses it as
        /// the model state after this step. It is metadata only and issues no SQL of its own.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // Model-wide settings: SQL Server's 128-character identifier limit, and identity
            // columns as the value-generation strategy for numeric keys generated on add.
            modelBuilder
                .HasAnnotation("ProductVersion", "3.1.4")
                .HasAnnotation("Relational:MaxIdentifierLength", 128)
                .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

            // Alarm rows hold the device's ExternalId as text together with its DeviceIndex, and
            // are indexed by state, type and ExternalId. The SQL in this migration reads LiveAlarm
            // rather than this table.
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

                    // tinyint maps to a byte, so a DeviceIndex ranges from 0 to 255.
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

            // The procedure reaches a circuit by joining Circuit.CircuitId to Device.DeviceId, so
            // a circuit's id also serves as the DeviceId of its Device rows. From the circuit,
            // ControllerId leads up through the controller and network device to the location,
            // panel and controller fields that are copied into the report.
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

                    // Discriminator makes Circuit the base of a table-per-hierarchy mapping, and
                    // rows of the base type store 'Circuit' here, as set by HasDiscriminator at
                    // the end of this entity.
                    b.Property<string>("Discriminator")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<bool>("IsAvailable")
                        .HasColumnType("bit");

                    b.Property<string>("LastUpdatedBy")
                        .HasColumnType("nvarchar(max)");

                    b.Property<DateTimeOffset?>("LastUpdatedDate")
                        .HasColumnType("datetimeoffset");

                    // Nullable link to a second controller, configured below as LimiterDevice; it
                    // is separate from the required ControllerId.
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

            // Controller supplies ControllerId, Name and ControllerType to the report. PanelId is
            // nullable, which is why the procedure left-joins Panel: a controller without a panel
            // still yields a report row, with NULL PanelId and Panel.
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

                    // Required link to the network device; the procedure inner-joins it to reach
                    // the location.
                    b.Property<Guid>("NetworkDeviceId")
                        .HasColumnType("uniqueidentifier");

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

            // DTM holds only its key in this model. Sensors refer to it through DtmId, and the
            // relation is configured at the end of the model.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.DTMEF", b =>
                {
                    b.Property<Guid>("DtmId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.HasKey("DtmId");

                    b.ToTable("DTM");
                });

            // Device rows are keyed by a surrogate Id rather than by DeviceId, so one DeviceId can
            // have several rows over time. The SQL picks the current one with EndDate IS NULL,
            // both when it reads ExternalId and when it joins the circuit.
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

                    // Required hex text of up to 16 characters. The procedure prefixes '0x',
                    // converts the result with style 1 to varbinary and then to bigint, which
                    // matches ReadingHistory.ExternalId. For example, '01F4' becomes 0x01F4 and
                    // then 500. Sixteen hex digits make eight bytes, the size of a bigint.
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

            // Settings are versioned by StartDate and EndDate. The procedure keeps rows for the
            // device whose SettingType, with 'Alarm' removed, equals the alarm type and whose
            // period covers the event; an open EndDate counts as running to the current time. From
            // these it takes the row with the latest StartDate. For example, SettingType
            // 'CurrentHighAlarm' matches alarm type 'CurrentHigh'. When no row matches, the
            // threshold and unit stay NULL and are stored as 0 and an empty string.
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

                    // Stored as text. The procedure assigns it to a numeric(7,2) threshold, so the
                    // value must read as a number with at most five digits before the decimal
                    // point. The stored delta is the reading minus the threshold: a reading of
                    // 12.50 against a threshold of 10.00 gives 2.50, and a missing reading or
                    // threshold counts as 0.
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

                    b.Property<string>("SettingType")
                        .HasColumnType("nvarchar(48)");

                    // SettingUnit is copied into the report's Unit column.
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

            // Firmware files carry a FirmwareInfoId Guid alongside the identity key Id, with their
            // file name and hash text indexed or stored for lookup.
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

            // Tracks a firmware update on a device. It refers to firmware by FirmwareInfoId, and
            // UpdateCompletedDate is nullable, so an unfinished update can leave it unset.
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

            // An Iso entry belongs to a device through DeviceId and stores file and thumbnail
            // paths as text.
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

            // LiveAlarm is the table both triggers are attached to. Its AlarmType and AlarmState
            // text is compared with literals such as 'TemperatureHigh' and 'Active'. The insert
            // trigger passes CreatedBy as the acking user, and the update trigger passes
            // LastUpdatedBy.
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

                    // DeviceIndex is a tinyint here, and both triggers pass it to the procedure as
                    // an int, which stores it in the report row. The update trigger matches on
                    // that stored value to find the row to stamp, so report rows with a NULL
                    // DeviceIndex, such as those written before this migration, are never found by
                    // that lookup.
                    b.Property<byte>("DeviceIndex")
                        .HasColumnType("tinyint");

                    // EventDate is datetimeoffset while the trigger variables are datetime, so the
                    // offset part is dropped when the value is copied into the state columns.
                    b.Property<DateTimeOffset>("EventDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("LastUpdatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset?>("LastUpdatedDate")
                        .HasColumnType("datetimeoffset");

                    b.HasKey("LiveAlarmId");

                    b.ToTable("LiveAlarm");
                });

            // LiveReading keeps ReadingType and Unit as text and Value as a float. The procedure
            // reads readings from ReadingHistory, not from this table.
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

            // A location's Name is required and uniquely indexed, and the procedure copies
            // LocationId and Name into the report.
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

                    // The procedure skips locations whose TerminateDate is set. When its joins
                    // match no row, nothing is inserted, SCOPE_IDENTITY() yields NULL, and the
                    // state and note updates that follow change no row.
                    b.Property<DateTimeOffset?>("TerminateDate")
                        .HasColumnType("datetimeoffset");

                    b.HasKey("LocationId");

                    b.HasIndex("Name")
                        .IsUnique();

                    b.ToTable("Location");
                });

            // Message rows store a payload in Data with sender, receiver, subject and times.
            // Nothing in this migration's SQL touches them.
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

            // NetworkDevice links controllers to a location. LocationId is nullable, and the
            // procedure inner-joins Location on it, so circuits under a network device with no
            // location produce no report row.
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

            // Notes are read by both the procedure and the update trigger. Among a device's notes
            // they take the row with the latest computed NoteDate and copy its text, date and
            // author into RecentCircuitNote, NoteDateTime and NotedBy. When no note qualifies, the
            // variables stay NULL and NULLs are written.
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

                    b.Property<string>("NoteText")
                        .HasColumnType("nvarchar(max)");

                    b.HasKey("NoteId");

                    b.HasIndex("DeviceId")
                        .HasName("IX_Notes_DeviceId");

                    b.ToTable("Notes");
                });

            // Panel is the base of a table-per-hierarchy set. Its Discriminator values are set by
            // the five derived panel types near the end of the model.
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

            // A process tag's Name is required and unique. Circuits point to a tag through the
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

            // Reading keeps ExternalId and ReadingType as text, unlike the numeric forms in
            // ReadingHistory below.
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

            // ReadingHistory is the source of SensorValue and SensorReadings. Its ExternalId is
            // the bigint form of Device.ExternalId, and ReadingType is the tinyint code that the
            // procedure sets to 1, 2 or 3 from the alarm type.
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

                    // Stored as a float, but #sensorReading holds it as decimal(5,2), so each
                    // value is rounded to two places and must stay within ±999.99. Each value is
                    // cast to varchar(5) and paired with its millisecond offset, for example
                    // '12.50,-30000;13.00,10000'. When no reading is found, SensorValue is 0 and
                    // SensorReadings stays NULL.
                    b.Property<double>("ReadingValue")
                        .HasColumnType("float");

                    b.Property<byte>("Unit")
                        .HasColumnType("tinyint");

                    b.HasKey("ReadingId");

                    // The composite index leads with ExternalId and ReadingType, the two columns
                    // the procedure filters on by equality. ReadingValue and Unit are included in
                    // the index, so the reading value can come from it.
                    b.HasIndex("ExternalId", "ReadingType", "DeviceIndex", "OccurredAt")
                        .HasName("IX_ReadingHistory_ExternalId_ReadingType_DeviceIndex_OccurredAt")
                        .HasAnnotation("SqlServer:Include", new[] { "ReadingValue", "Unit" });

                    b.ToTable("ReadingHistory");
                });

            // A sensor belongs to a required circuit and, optionally, to a DTM at DtmAddress.
            // SensorName and SensorType are required.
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

            // Derived panel types add no table of their own. Their rows in Panel are told apart by
            // the Discriminator value set here.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.AccutronPanelEF", b =>
                {
                    b.HasBaseType("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF");


                    b.HasDiscriminator().HasValue("AccutronPanel");
                });

            // Of the derived panel types, only this one adds a column: a nullable ExternalId in
            // the shared Panel table.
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

            // A circuit must have a controller, and deleting a controller that still has circuits
            // is restricted. LimiterDevice is a second, optional link to a Controller with no
            // inverse collection.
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

            // Every controller needs a network device, and deleting one that still has controllers
            // is restricted. The panel link is optional, which matches the nullable PanelId.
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

            // The location link is optional, so LocationId can be NULL.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NetworkDeviceEF", b =>
                {
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.LocationEF", "Location")
                        .WithMany()
                        .HasForeignKey("LocationId");
                });

            // A panel can optionally belong to a network device.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF", b =>
                {
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NetworkDeviceEF", "NetworkDevice")
                        .WithMany()
                        .HasForeignKey("NetworkDeviceId");
                });

            // A sensor's circuit is required, and deletes are restricted. Its DTM is optional and
            // lists its sensors as RTDs.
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
