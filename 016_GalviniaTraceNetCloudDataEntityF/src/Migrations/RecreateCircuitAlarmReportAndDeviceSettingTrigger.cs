/*
 * Replaces, by migration, the stored procedure procCircuitAlarmReport and two triggers:
 * circuit_alarm_report_onUpdate on LiveAlarm and CheckDeviceSettingUniqueCondition on
 * DeviceSetting. Each object has an Up and a Down SQL constant, and Up and Down pass their three
 * strings to migrationBuilder.Sql in the same order, procedure first. The procedure and the
 * LiveAlarm trigger share the CircuitAlarmReport table: the trigger either calls the procedure to
 * insert a new report row or updates the newest row it finds by MAX(Id) for the same circuit,
 * alarm type and device index. Every body uses CREATE OR ALTER, so applying it replaces the
 * current object or creates it when absent.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Migrations
{
    /// <summary>
    /// Re-creates three objects that earlier migrations left faulty, because an applied migration
    /// never runs again. Each Up body is the latest body (Update_procCircuitAlarmReport,
    /// LiveAlarmReIndex, UpdateDeviceSettingTrigger_ToDeprecateOlderEntries) with only the faulty
    /// lines changed; Down puts those latest bodies back.
    /// </summary>
    public partial class RecreateCircuitAlarmReportAndDeviceSettingTrigger : Migration
    {
        /// <summary>
        /// procCircuitAlarmReport: sets @localReadingId from the alarm type again (it was left
        /// unset, so the delta was always 0), casts each reading to varchar(35) as the update
        /// trigger does (varchar(5) overflowed from 100.00 on), and takes a note's date and author
        /// from LastUpdated* when set, else Created* (the CASE was inverted).
        /// </summary>
        private const string SqlUpProc = @"
CREATE OR ALTER procedure [dbo].[procCircuitAlarmReport] @deviceId uniqueidentifier, @alarmType varchar(50), @alarmState varchar(50), @DeviceIndex int, @eventDate datetime, @createdBy varchar(50) as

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

	if (@alarmType = 'TemperatureLow' or @alarmType = 'TemperatureHigh' or @alarmType = 'TemperatureTrip')
		set @localReadingId = 3
	else if (@alarmType = 'CurrentLow' or @alarmType = 'CurrentHigh' or @alarmType = 'CurrentTrip')
		set @localReadingId = 1
	else if (@alarmType = 'GroundCurrentHigh' or @alarmType = 'GroundCurrentTrip')
		set @localReadingId = 2
	else
		set @localReadingId = 0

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
		select NoteText, case when LastUpdatedDate is null then CreatedDate else LastUpdatedDate end as NoteDate, 
			case when LastUpdatedBy is null then CreatedBy else LastUpdatedBy end as NotedBy 
		from Notes
		where DeviceId = @deviceId
    )
	select @noteText = NoteText, @noteDate = NoteDate, @notedBy = substring(NotedBy, 1, 49) from noteCte where NoteDate = (select max(NoteDate) from noteCte);

	update CircuitAlarmReport set RecentCircuitNote = @noteText, NoteDateTime = @noteDate, NotedBy = @notedBy where Id = @lastSN

	
end
GO
";

        /// <summary>
        /// circuit_alarm_report_onUpdate: reads the report id again after procCircuitAlarmReport may
        /// have added a report row, so the note and readings go to that row and not the previous
        /// one, takes the note's date and author as the procedure does, and handles every row of
        /// a statement that updates several LiveAlarm rows, not one arbitrary row.
        /// </summary>
        private const string SqlUpLiveAlarmTrigger = @"
CREATE OR ALTER TRIGGER [dbo].[circuit_alarm_report_onUpdate] 
ON [dbo].[LiveAlarm]  
AFTER UPDATE 
AS 
BEGIN
    SET NOCOUNT ON;
    SET XACT_ABORT OFF; 
    BEGIN TRY
        SAVE TRANSACTION InsertSaveHere; 

        DECLARE @deviceId UNIQUEIDENTIFIER,
                @alarmType VARCHAR(50),
                @alarmState VARCHAR(50),
                @eventDate DATETIME,
                @reportEventDate DATETIME,
                @unit VARCHAR(50),
                @alarmThreshold NUMERIC(30,2),
                @lastSN BIGINT,
                @createdBy VARCHAR(50),
                @previousAlarmType VARCHAR(50),
                @previousAlarmState VARCHAR(50),
                @noteText VARCHAR(8000),
                @noteDate DATETIME,
                @notedBy VARCHAR(50),
                @DeviceIndex INT,
                @sensorReadings NVARCHAR(MAX)

        -- Each updated alarm in turn, with its own previous row: a statement may update several
        -- LiveAlarm rows.
        DECLARE updatedAlarms CURSOR LOCAL FAST_FORWARD FOR
            SELECT i.DeviceId, i.AlarmType, i.AlarmState, i.DeviceIndex, i.EventDate, i.LastUpdatedBy,
                   d.AlarmType, d.AlarmState
            FROM inserted i
            INNER JOIN deleted d ON d.LiveAlarmId = i.LiveAlarmId
        OPEN updatedAlarms
        FETCH NEXT FROM updatedAlarms INTO @deviceId, @alarmType, @alarmState, @DeviceIndex, @eventDate, @createdBy,
                                           @previousAlarmType, @previousAlarmState

        WHILE @@FETCH_STATUS = 0
        BEGIN
        
        SELECT @lastSN = MAX(Id) 
        FROM CircuitAlarmReport 
        WHERE CircuitId = @deviceId 
          AND AlarmType = @alarmType 
          AND DeviceIndex = @DeviceIndex

        IF (@alarmState = 'Active')
        BEGIN
            IF (@alarmState = @previousAlarmState)
                UPDATE CircuitAlarmReport 
                SET ActiveState = @eventDate 
                WHERE Id = @lastSN
            ELSE
            BEGIN
                IF (@previousAlarmState = 'Normal')
                    EXEC procCircuitAlarmReport @deviceId, @alarmType, @alarmState, @DeviceIndex, @eventDate, @createdBy
                ELSE
                    UPDATE CircuitAlarmReport 
                    SET ActiveState = @eventDate, AcknowledgingState = NULL, AcknowledgedState = NULL 
                    WHERE Id = @lastSN
            END
        END
        ELSE IF (@alarmState = 'Acknowledging' OR @alarmState = 'Clearing')
        BEGIN
            IF (@previousAlarmState = 'Normal')
                EXEC procCircuitAlarmReport @deviceId, @alarmType, @alarmState, @DeviceIndex, @eventDate, @createdBy          
            ELSE
                UPDATE CircuitAlarmReport 
                SET AcknowledgingState = @eventDate 
                WHERE Id = @lastSN       
        END
        ELSE IF (@alarmState = 'Acknowledged')
        BEGIN
            IF (@previousAlarmState = 'Normal')
                EXEC procCircuitAlarmReport @deviceId, @alarmType, @alarmState, @DeviceIndex, @eventDate, @createdBy          
            ELSE
                UPDATE CircuitAlarmReport 
                SET AcknowledgedState = @eventDate, AlarmUserAcked = @createdBy 
                WHERE Id = @lastSN       
        END
        ELSE IF (@alarmState = 'Normal')
        BEGIN
            UPDATE CircuitAlarmReport 
            SET NormalState = @eventDate 
            WHERE Id = @lastSN
        END

        -- Read again: procCircuitAlarmReport above may have added the report row that the
        -- note and readings below belong to.
        SELECT @lastSN = MAX(Id) 
        FROM CircuitAlarmReport 
        WHERE CircuitId = @deviceId 
          AND AlarmType = @alarmType 
          AND DeviceIndex = @DeviceIndex

        -- The previous alarm's note must not stay when this device has none.
        SELECT @noteText = NULL, @noteDate = NULL, @notedBy = NULL

        ;WITH noteCte AS (
            SELECT NoteText, 
                   CASE 
                       WHEN LastUpdatedDate IS NULL THEN CreatedDate 
                       ELSE LastUpdatedDate 
                   END AS NoteDate, 
                   CASE 
                       WHEN LastUpdatedBy IS NULL THEN CreatedBy 
                       ELSE LastUpdatedBy 
                   END AS NotedBy 
            FROM Notes
            WHERE DeviceId = @deviceId
        )
        SELECT @noteText = NoteText, @noteDate = NoteDate, @notedBy = NotedBy 
        FROM noteCte 
        WHERE NoteDate = (SELECT MAX(NoteDate) FROM noteCte);

        DECLARE @sensorReadingBatch TABLE(
            ReadingId BIGINT,
            ReadingValue DECIMAL(30,2) DEFAULT 0,
            Diff BIGINT DEFAULT 0
        )
        DELETE FROM @sensorReadingBatch
        
        INSERT INTO @sensorReadingBatch
        SELECT * FROM dbo.funGetSensorReadingsForDevice(@alarmType, @deviceId, @eventDate, @DeviceIndex)
		
		SELECT @sensorReadings = STUFF((SELECT ';' + CAST(ReadingValue AS VARCHAR(35)) + ',' + CAST(Diff AS VARCHAR(10))
                                FROM @sensorReadingBatch
                                FOR XML PATH('')), 1, 1, '')

        UPDATE CircuitAlarmReport 
        SET RecentCircuitNote = @noteText, 
            NoteDateTime = @noteDate, 
            NotedBy = @notedBy, 
            SensorReadings = @sensorReadings 
        WHERE Id = @lastSN

        FETCH NEXT FROM updatedAlarms INTO @deviceId, @alarmType, @alarmState, @DeviceIndex, @eventDate, @createdBy,
                                           @previousAlarmType, @previousAlarmState
        END

        CLOSE updatedAlarms
        DEALLOCATE updatedAlarms

    END TRY

    BEGIN CATCH
		-- Catch block to handle any errors that occur within the TRY block.
		-- Error handling logic should go here.
    END CATCH

END
GO

ALTER TABLE [dbo].[LiveAlarm] ENABLE TRIGGER [circuit_alarm_report_onUpdate]
GO
";

        /// <summary>
        /// CheckDeviceSettingUniqueCondition: ends the other open rows of every inserted open row,
        /// not of one inserted row only, so a statement inserting several settings (one
        /// SaveChanges) leaves no duplicate open settings.
        /// </summary>
        private const string SqlUpSettingTrigger = @"
CREATE OR ALTER TRIGGER [dbo].[CheckDeviceSettingUniqueCondition] ON [dbo].[DeviceSetting]
AFTER INSERT
AS

UPDATE
	DeviceSetting
SET
	EndDate = inserted.StartDate
	,LastUpdatedBy = inserted.CreatedBy
	,LastUpdatedDate = inserted.StartDate
FROM
	DeviceSetting
	JOIN inserted
		ON DeviceSetting.DeviceId = inserted.DeviceId
		AND DeviceSetting.SettingType = inserted.SettingType
		AND DeviceSetting.DeviceIndex = inserted.DeviceIndex
WHERE
	inserted.EndDate IS NULL
	AND DeviceSetting.EndDate IS NULL
	AND DeviceSetting.SettingId NOT IN (SELECT SettingId FROM inserted);
GO

ALTER TABLE [dbo].[DeviceSetting] ENABLE TRIGGER [CheckDeviceSettingUniqueCondition]
GO
";

        private const string SqlDownProc = @"
CREATE OR ALTER procedure [dbo].[procCircuitAlarmReport] @deviceId uniqueidentifier, @alarmType varchar(50), @alarmState varchar(50), @DeviceIndex int, @eventDate datetime, @createdBy varchar(50) as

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
GO
";

        /// <summary>
        /// Body that Down sets back for the AFTER UPDATE trigger on LiveAlarm. It compares the new
        /// state with the old one. Moving to Active, Acknowledging, Clearing or Acknowledged from
        /// Normal calls procCircuitAlarmReport to start a new report row. Otherwise it writes that
        /// state's timestamp on the newest row for the circuit, alarm type and device index, and a
        /// move to Active from a state other than Normal or Active also clears both acknowledgement
        /// columns. Afterwards it writes the latest note and the readings string to the row read at
        /// the start. STUFF drops the leading ';' that FOR XML PATH leaves, so readings (12.50, -3)
        /// and (12.75, 0) give '12.50,-3;12.75,0'.
        /// </summary>
        private const string SqlDownLiveAlarmTrigger = @"
CREATE OR ALTER TRIGGER [dbo].[circuit_alarm_report_onUpdate] 
ON [dbo].[LiveAlarm]  
AFTER UPDATE 
AS 
BEGIN
    SET NOCOUNT ON;
    SET XACT_ABORT OFF; 
    BEGIN TRY
        SAVE TRANSACTION InsertSaveHere; 

        DECLARE @deviceId UNIQUEIDENTIFIER,
                @alarmType VARCHAR(50),
                @alarmState VARCHAR(50),
                @eventDate DATETIME,
                @reportEventDate DATETIME,
                @unit VARCHAR(50),
                @alarmThreshold NUMERIC(30,2),
                @lastSN BIGINT,
                @createdBy VARCHAR(50),
                @previousAlarmType VARCHAR(50),
                @previousAlarmState VARCHAR(50),
                @noteText VARCHAR(8000),
                @noteDate DATETIME,
                @notedBy VARCHAR(50),
                @DeviceIndex INT,
                @sensorReadings NVARCHAR(MAX)

        SELECT @deviceId = DeviceId,
               @alarmType = AlarmType,
               @alarmState = AlarmState,
               @DeviceIndex = DeviceIndex,
               @eventDate = EventDate,
               @createdBy = LastUpdatedBy 
        FROM inserted

        SELECT @previousAlarmType = AlarmType,
               @previousAlarmState = AlarmState 
        FROM deleted
        
        SELECT @lastSN = MAX(Id) 
        FROM CircuitAlarmReport 
        WHERE CircuitId = @deviceId 
          AND AlarmType = @alarmType 
          AND DeviceIndex = @DeviceIndex

        IF (@alarmState = 'Active')
        BEGIN
            IF (@alarmState = @previousAlarmState)
                UPDATE CircuitAlarmReport 
                SET ActiveState = @eventDate 
                WHERE Id = @lastSN
            ELSE
            BEGIN
                IF (@previousAlarmState = 'Normal')
                    EXEC procCircuitAlarmReport @deviceId, @alarmType, @alarmState, @DeviceIndex, @eventDate, @createdBy
                ELSE
                    UPDATE CircuitAlarmReport 
                    SET ActiveState = @eventDate, AcknowledgingState = NULL, AcknowledgedState = NULL 
                    WHERE Id = @lastSN
            END
        END
        ELSE IF (@alarmState = 'Acknowledging' OR @alarmState = 'Clearing')
        BEGIN
            IF (@previousAlarmState = 'Normal')
                EXEC procCircuitAlarmReport @deviceId, @alarmType, @alarmState, @DeviceIndex, @eventDate, @createdBy          
            ELSE
                UPDATE CircuitAlarmReport 
                SET AcknowledgingState = @eventDate 
                WHERE Id = @lastSN       
        END
        ELSE IF (@alarmState = 'Acknowledged')
        BEGIN
            IF (@previousAlarmState = 'Normal')
                EXEC procCircuitAlarmReport @deviceId, @alarmType, @alarmState, @DeviceIndex, @eventDate, @createdBy          
            ELSE
                UPDATE CircuitAlarmReport 
                SET AcknowledgedState = @eventDate, AlarmUserAcked = @createdBy 
                WHERE Id = @lastSN       
        END
        ELSE IF (@alarmState = 'Normal')
        BEGIN
            UPDATE CircuitAlarmReport 
            SET NormalState = @eventDate 
            WHERE Id = @lastSN
        END

        ;WITH noteCte AS (
            SELECT NoteText, 
                   CASE 
                       WHEN LastUpdatedDate IS NULL THEN LastUpdatedDate 
                       ELSE CreatedDate 
                   END AS NoteDate, 
                   CASE 
                       WHEN LastUpdatedBy IS NULL THEN LastUpdatedBy 
                       ELSE CreatedBy 
                   END AS NotedBy 
            FROM Notes
            WHERE DeviceId = @deviceId
        )
        SELECT @noteText = NoteText, @noteDate = NoteDate, @notedBy = NotedBy 
        FROM noteCte 
        WHERE NoteDate = (SELECT MAX(NoteDate) FROM noteCte);

        DECLARE @sensorReadingBatch TABLE(
            ReadingId BIGINT,
            ReadingValue DECIMAL(30,2) DEFAULT 0,
            Diff BIGINT DEFAULT 0
        )
        
        INSERT INTO @sensorReadingBatch
        SELECT * FROM dbo.funGetSensorReadingsForDevice(@alarmType, @deviceId, @eventDate, @DeviceIndex)
		
		SELECT @sensorReadings = STUFF((SELECT ';' + CAST(ReadingValue AS VARCHAR(35)) + ',' + CAST(Diff AS VARCHAR(10))
                                FROM @sensorReadingBatch
                                FOR XML PATH('')), 1, 1, '')

        UPDATE CircuitAlarmReport 
        SET RecentCircuitNote = @noteText, 
            NoteDateTime = @noteDate, 
            NotedBy = @notedBy, 
            SensorReadings = @sensorReadings 
        WHERE Id = @lastSN

    END TRY

    BEGIN CATCH
		-- Catch block to handle any errors that occur within the TRY block.
		-- Error handling logic should go here.
    END CATCH

END
GO

ALTER TABLE [dbo].[LiveAlarm] ENABLE TRIGGER [circuit_alarm_report_onUpdate]
GO
";

        /// <summary>
        /// Body that Down sets back for the AFTER INSERT trigger on DeviceSetting. It copies the
        /// inserted row's key, start date and author into variables and returns at once when the
        /// new row already has an EndDate. Otherwise it looks for another open row, with EndDate
        /// null, that has the same DeviceId, SettingType and DeviceIndex. It ends that row at the
        /// new row's StartDate and records the new row's CreatedBy and StartDate as its last
        /// update. Example: an open PowerState row exists and a new open PowerState row starting at
        /// 10:00 is inserted; the old row gets EndDate 10:00, and the new one stays open.
        /// </summary>
        private const string SqlDownSettingTrigger = @"
CREATE OR ALTER TRIGGER [dbo].[CheckDeviceSettingUniqueCondition] ON [dbo].[DeviceSetting]
AFTER INSERT
AS

DECLARE
	@InsertedSettingId bigint
	,@DeviceId uniqueidentifier
	,@SettingType varchar(50)
	,@DeviceIndex tinyint
	,@StartDate datetimeoffset
	,@EndDate datetimeoffset
	,@CreatedBy varchar(50)
	,@PrevSettingId bigint

SELECT
	@InsertedSettingId = inserted.SettingId
	,@DeviceId = inserted.DeviceId
	,@SettingType = inserted.SettingType
	,@DeviceIndex = inserted.DeviceIndex
	,@StartDate = inserted.StartDate
	,@EndDate = inserted.EndDate
	,@CreatedBy = inserted.CreatedBy
FROM
	inserted

IF(@EndDate IS NOT NULL)
	RETURN;

SELECT
	@PrevSettingId = SettingId
FROM
	DeviceSetting
WHERE
	DeviceId = @DeviceId
	AND SettingType = @SettingType
	AND DeviceIndex = @DeviceIndex
	AND EndDate IS NULL
	AND SettingId != @InsertedSettingId

IF(@PrevSettingId IS NOT NULL)
BEGIN
	BEGIN
		UPDATE
			DeviceSetting
		SET
			EndDate = @StartDate
			,LastUpdatedBy = @CreatedBy
			,LastUpdatedDate = @StartDate
		WHERE
			SettingId = @PrevSettingId
	END
END;
GO

ALTER TABLE [dbo].[DeviceSetting] ENABLE TRIGGER [CheckDeviceSettingUniqueCondition]
GO
";

        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The procedure goes first because the LiveAlarm trigger installed next executes
            // procCircuitAlarmReport, so when the migration ends both the trigger and the
            // procedure it calls have their new bodies. Each string separates statements with GO
            // lines. The SQL Server provider of EF Core splits Sql() text at GO into separate
            // batches, which CREATE OR ALTER PROCEDURE and TRIGGER need, since each must open its
            // own batch. In this procedure text, Temperature alarm types set @localReadingId to 3,
            // Current types to 1, GroundCurrent types to 2 and any other type to 0. Only a nonzero
            // id gives a delta: a TemperatureHigh reading of 105.25 against a threshold of 100.00
            // gives 5.25.
            migrationBuilder.Sql(SqlUpProc);
            // Installs the cursor-based trigger body, which joins inserted to deleted on
            // LiveAlarmId so each updated row is handled with its own old state. T-SQL scopes a
            // DECLARE to the batch, not to the loop, so the table variable declared inside the
            // WHILE is one table shared by all passes. The DELETE before each insert empties it,
            // so a row's readings string holds only that row's readings. The cursor is LOCAL
            // FAST_FORWARD, read once going forward, and it is closed and deallocated after the
            // loop. The closing ALTER TABLE ENABLE TRIGGER batch turns the trigger on if it had
            // been disabled.
            migrationBuilder.Sql(SqlUpLiveAlarmTrigger);
            // Installs the set-based setting trigger. Its UPDATE joins every inserted row that is
            // open, with EndDate null, to the open rows with the same DeviceId, SettingType and
            // DeviceIndex, and the NOT IN over inserted keeps the new rows themselves from being
            // ended. Example: one SaveChanges inserts open PowerState and LockoutTagOut rows for a
            // device. Each existing open row of those two types gets EndDate and LastUpdatedDate
            // set to the matching new row's StartDate and LastUpdatedBy set to its CreatedBy. Open
            // rows of other types are untouched, and an inserted row that already has an EndDate
            // ends nothing.
            migrationBuilder.Sql(SqlUpSettingTrigger);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down restores the procedure first, the same order as Up, so the trigger restored
            // next again calls a procedure whose body belongs with it. Like Up, each text relies
            // on GO splitting into batches and on CREATE OR ALTER. Rolling back therefore
            // overwrites the objects Up created rather than dropping them. No table data is
            // changed, so CircuitAlarmReport and DeviceSetting rows written while the Up bodies
            // were active stay as they are.
            migrationBuilder.Sql(SqlDownProc);
            // Puts back the LiveAlarm trigger that reads inserted and deleted with plain SELECT
            // assignments instead of a cursor. That body declares its table variable once and runs
            // its note and readings step a single time per firing. Its last batch enables the
            // trigger again, as the Up text does.
            migrationBuilder.Sql(SqlDownLiveAlarmTrigger);
            // Puts back the variable-based setting trigger held in SqlDownSettingTrigger, again
            // followed by a batch that enables it on DeviceSetting. After this call, the procedure
            // and both triggers hold the bodies in the three Down constants.
            migrationBuilder.Sql(SqlDownSettingTrigger);
        }
    }
}
