/*
 * Rebuilds the SQL Server LiveAlarm table through raw SQL so that its clustered primary key leads
 * with DeviceId, AlarmType and DeviceIndex. It also re-creates the insert and update report
 * triggers, which go away when the table is dropped. Up runs SqlUp and Down runs SqlDown, each as
 * one SQL operation that EF's SQL Server generator splits into separate batches at the GO lines.
 * That split is what lets each CREATE TRIGGER stand first in its own batch, as T-SQL requires.
 * Both scripts keep the same order: copy out, drop, create, add defaults and key, copy back, then
 * triggers. BuildTargetModel holds the entity model EF records for this point in the migration
 * chain, and nothing in the SQL reads it.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Migrations
{
    /// <summary>
    /// EF finds this migration through these attributes. DbContext binds it to EFContext, so it is
    /// only applied for that context. The Migration id is the value written to the migrations
    /// history table, and EF sorts by it when deciding which migrations are still pending. A
    /// database that already ran this migration would treat a renamed id as a new, unapplied
    /// migration.
    /// </summary>
    [DbContext(typeof(EFContext))]
    [Migration("20231108165531_LiveAlarmReIndex")]
    public class LiveAlarmReIndex : Migration
    {
        /// <summary>
        /// Forward script. It copies every LiveAlarm row into a session temp table, drops and
        /// re-creates LiveAlarm, and copies the rows back; a null AlarmType or AlarmState, which the
        /// old table allowed, comes back as '' because both columns are now NOT NULL. The temp
        /// table lasts across the GO batches because all the batches run on one connection.
        /// </summary>
        private const string SqlUp = @"
SET ANSI_NULLS ON
GO

SET QUOTED_IDENTIFIER ON
GO

CREATE TABLE #TempLiveAlarm(
	[AlarmType] [nvarchar](48) NULL,
	[AlarmState] [nvarchar](48) NULL,
	[EventDate] [datetimeoffset](7) NOT NULL,
	[CreatedBy] [nvarchar](16) NULL,
	[CreatedDate] [datetimeoffset](7) NOT NULL,
	[LastUpdatedBy] [nvarchar](16) NULL,
	[LastUpdatedDate] [datetimeoffset](7) NULL,
	[LiveAlarmId] [bigint] NOT NULL,
	[DeviceIndex] [tinyint] NOT NULL,
	[DeviceId] [uniqueidentifier] NOT NULL
) ON [PRIMARY]
INSERT INTO #TempLiveAlarm
SELECT AlarmType, AlarmState, EventDate, CreatedBy, CreatedDate, LastUpdatedBy, LastUpdatedDate, LiveAlarmId, DeviceIndex, DeviceId FROM dbo.LiveAlarm
GO

IF  EXISTS (SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[LiveAlarm]') AND type in (N'U'))
DROP TABLE [dbo].[LiveAlarm]
GO

CREATE TABLE [dbo].[LiveAlarm](
	[AlarmType] [nvarchar](48) NOT NULL,
	[AlarmState] [nvarchar](48) NOT NULL,
	[EventDate] [datetimeoffset](7) NOT NULL,
	[CreatedBy] [nvarchar](16) NULL,
	[CreatedDate] [datetimeoffset](7) NOT NULL,
	[LastUpdatedBy] [nvarchar](16) NULL,
	[LastUpdatedDate] [datetimeoffset](7) NULL,
	[LiveAlarmId] [bigint] IDENTITY(1,1) NOT NULL,
	[DeviceIndex] [tinyint] NOT NULL,
	[DeviceId] [uniqueidentifier] NOT NULL
) ON [PRIMARY]
GO

ALTER TABLE [dbo].[LiveAlarm] ADD  DEFAULT (CONVERT([tinyint],(0))) FOR [DeviceIndex]
GO

ALTER TABLE [dbo].[LiveAlarm] ADD  DEFAULT ('00000000-0000-0000-0000-000000000000') FOR [DeviceId]
GO

ALTER TABLE [dbo].[LiveAlarm] ADD  CONSTRAINT [PK_LiveAlarm] PRIMARY KEY CLUSTERED 
(
	DeviceId ASC,
	AlarmType ASC,
	DeviceIndex ASC,
	[LiveAlarmId] DESC
)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
GO

INSERT INTO [dbo].[LiveAlarm] ([AlarmType],[AlarmState],[EventDate],[CreatedBy],[CreatedDate],[LastUpdatedBy],[LastUpdatedDate],[DeviceIndex],[DeviceId])
SELECT ISNULL([AlarmType], ''),ISNULL([AlarmState], ''),[EventDate],[CreatedBy],[CreatedDate],[LastUpdatedBy],[LastUpdatedDate],[DeviceIndex],[DeviceId]
FROM #TempLiveAlarm
GO

DROP TABLE #TempLiveAlarm
GO

CREATE TRIGGER [dbo].[circuit_alarm_report_onInsert]
ON [dbo].[LiveAlarm]
AFTER INSERT
AS
BEGIN
	SET NOCOUNT ON;
	SET XACT_ABORT OFF;

	BEGIN TRY
		SAVE TRANSACTION InsertSaveHere;

		DECLARE @deviceId uniqueidentifier,
				@alarmType varchar(50),
				@alarmState varchar(50),
				@eventDate datetime,
				@createdBy varchar(50),
				@DeviceIndex int;

		-- One report row per inserted alarm: a statement may insert several LiveAlarm rows.
		DECLARE insertedAlarms CURSOR LOCAL FAST_FORWARD FOR
			SELECT DeviceId, AlarmType, AlarmState, EventDate, DeviceIndex, CreatedBy
			FROM inserted;
		OPEN insertedAlarms;
		FETCH NEXT FROM insertedAlarms INTO @deviceId, @alarmType, @alarmState, @eventDate, @DeviceIndex, @createdBy;

		WHILE @@FETCH_STATUS = 0
		BEGIN
			EXEC procCircuitAlarmReport @deviceId, @alarmType, @alarmState, @DeviceIndex, @eventDate, @createdBy;
			FETCH NEXT FROM insertedAlarms INTO @deviceId, @alarmType, @alarmState, @eventDate, @DeviceIndex, @createdBy;
		END

		CLOSE insertedAlarms;
		DEALLOCATE insertedAlarms;
	END TRY
	BEGIN CATCH
		-- Catch block to handle any errors that occur within the TRY block.
		-- Error handling logic should go here.
	END CATCH
END
GO

ALTER TABLE [dbo].[LiveAlarm] ENABLE TRIGGER [circuit_alarm_report_onInsert]
GO

CREATE TRIGGER [dbo].[circuit_alarm_report_onUpdate] 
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
        /// Reverse script. It rebuilds LiveAlarm with nullable AlarmType and AlarmState and a
        /// clustered key on LiveAlarmId alone. The trigger text is the same as in the forward
        /// script, except that its insert trigger reports only one row of the inserted set.
        /// </summary>
        private const string SqlDown = @"
SET ANSI_NULLS ON
GO

SET QUOTED_IDENTIFIER ON
GO

CREATE TABLE #TempLiveAlarm(
	[AlarmType] [nvarchar](48) NULL,
	[AlarmState] [nvarchar](48) NULL,
	[EventDate] [datetimeoffset](7) NOT NULL,
	[CreatedBy] [nvarchar](16) NULL,
	[CreatedDate] [datetimeoffset](7) NOT NULL,
	[LastUpdatedBy] [nvarchar](16) NULL,
	[LastUpdatedDate] [datetimeoffset](7) NULL,
	[LiveAlarmId] [bigint] NOT NULL,
	[DeviceIndex] [tinyint] NOT NULL,
	[DeviceId] [uniqueidentifier] NOT NULL
) ON [PRIMARY]
INSERT INTO #TempLiveAlarm
SELECT * FROM dbo.LiveAlarm
GO

IF  EXISTS (SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[LiveAlarm]') AND type in (N'U'))
DROP TABLE [dbo].[LiveAlarm]
GO

CREATE TABLE [dbo].[LiveAlarm](
	[AlarmType] [nvarchar](48) NULL,
	[AlarmState] [nvarchar](48) NULL,
	[EventDate] [datetimeoffset](7) NOT NULL,
	[CreatedBy] [nvarchar](16) NULL,
	[CreatedDate] [datetimeoffset](7) NOT NULL,
	[LastUpdatedBy] [nvarchar](16) NULL,
	[LastUpdatedDate] [datetimeoffset](7) NULL,
	[LiveAlarmId] [bigint] IDENTITY(1,1) NOT NULL,
	[DeviceIndex] [tinyint] NOT NULL,
	[DeviceId] [uniqueidentifier] NOT NULL
) ON [PRIMARY]
GO

ALTER TABLE [dbo].[LiveAlarm] ADD  DEFAULT (CONVERT([tinyint],(0))) FOR [DeviceIndex]
GO

ALTER TABLE [dbo].[LiveAlarm] ADD  DEFAULT ('00000000-0000-0000-0000-000000000000') FOR [DeviceId]
GO

ALTER TABLE [dbo].[LiveAlarm] ADD  CONSTRAINT [PK_LiveAlarm] PRIMARY KEY CLUSTERED 
(
	[LiveAlarmId] ASC
)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
GO

INSERT INTO [dbo].[LiveAlarm] ([AlarmType],[AlarmState],[EventDate],[CreatedBy],[CreatedDate],[LastUpdatedBy],[LastUpdatedDate],[DeviceIndex],[DeviceId])
SELECT [AlarmType],[AlarmState],[EventDate],[CreatedBy],[CreatedDate],[LastUpdatedBy],[LastUpdatedDate],[DeviceIndex],[DeviceId]
FROM #TempLiveAlarm
GO

DROP TABLE #TempLiveAlarm
GO

CREATE TRIGGER [dbo].[circuit_alarm_report_onInsert]
ON [dbo].[LiveAlarm]
AFTER INSERT
AS
BEGIN
	SET NOCOUNT ON;
	SET XACT_ABORT OFF;

	BEGIN TRY
		SAVE TRANSACTION InsertSaveHere;

		DECLARE @deviceId uniqueidentifier,
				@alarmType varchar(50),
				@alarmState varchar(50),
				@eventDate datetime,
				@createdBy varchar(50),
				@DeviceIndex int;

		SELECT  @deviceId = DeviceId,
				@alarmType = AlarmType,
				@alarmState = AlarmState,
				@eventDate = EventDate,
				@DeviceIndex = DeviceIndex,
				@CreatedBy = CreatedBy
		FROM inserted;

		EXEC procCircuitAlarmReport @deviceId, @alarmType, @alarmState, @DeviceIndex, @eventDate, @createdBy;
	END TRY
	BEGIN CATCH
		-- Catch block to handle any errors that occur within the TRY block.
		-- Error handling logic should go here.
	END CATCH
END
GO

ALTER TABLE [dbo].[LiveAlarm] ENABLE TRIGGER [circuit_alarm_report_onInsert]
GO

CREATE TRIGGER [dbo].[circuit_alarm_report_onUpdate] 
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
        /// Runs the whole forward script in one Sql call. Rows are saved to #TempLiveAlarm before
        /// the DROP, and the triggers are created only after the copy-back INSERT. So that copy
        /// fires neither trigger and does not call procCircuitAlarmReport for migrated rows.
        /// AlarmType has to be non-null because it is part of the new primary key, which is why the
        /// copy-back wraps it in ISNULL. The copy-back leaves out LiveAlarmId, so IDENTITY(1,1)
        /// hands out fresh ids from 1, and the old ids are discarded with the temp table.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The update trigger in SqlUp chooses its action from the new and previous AlarmState.
            // Normal to Active calls procCircuitAlarmReport. Active to Active rewrites ActiveState
            // on the newest matching CircuitAlarmReport row, the MAX(Id) held in @lastSN.
            // Acknowledged to Active rewrites ActiveState and clears both acknowledge columns. Any
            // state to Normal sets NormalState. It then writes a reading string to that row:
            // readings (12.50, 3) and (13.00, 0) build ';12.50,3;13.00,0', and STUFF removes the
            // first character to give '12.50,3;13.00,0'.
            migrationBuilder.Sql(SqlUp);
        }

        /// <summary>
        /// Rolls the table back with the same copy, drop and re-create steps as Up. Its first copy
        /// uses SELECT * from dbo.LiveAlarm, and that only lines up with #TempLiveAlarm because
        /// SqlUp created LiveAlarm with the same ten columns in the same order. Reordering the
        /// columns in SqlUp would break this step. Rows whose NULL AlarmType or AlarmState became
        /// '' under Up stay '' after rollback, since nothing turns them back into NULL. LiveAlarmId
        /// is renumbered from 1 again.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // As in Up, the DEFAULT constraints and PK_LiveAlarm are added before the copy-back,
            // the triggers come after it, and each trigger is followed by ENABLE TRIGGER. The
            // update trigger text is written out separately in both scripts. An edit to it in one
            // script does not carry over to the other, so a rollback runs whatever text SqlDown
            // holds.
            migrationBuilder.Sql(SqlDown);
        }

        /// <summary>
        /// Describes the whole entity model as EF records it after this migration. Entities are
        /// named by string and properties by type parameter rather than by the entity classes
        /// themselves, so later edits to those classes do not change what is recorded here. The
        /// model is independent of the SQL strings above: Up and Down never read it.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // 128 is SQL Server's identifier length limit, which EF uses when it shortens
            // generated key and index names. IdentityColumn makes integer keys marked
            // ValueGeneratedOnAdd map to IDENTITY columns.
            modelBuilder
                .HasAnnotation("ProductVersion", "3.1.4")
                .HasAnnotation("Relational:MaxIdentifierLength", 128)
                .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

            // Alarm is keyed by a bigint AlarmId. AlarmState, AlarmType and ExternalId each get
            // their own single-column named index, so a lookup on any one of them can seek, but no
            // composite index covers two of them together.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.AlarmEF", b =>
                {
                    // ValueGeneratedOnAdd with the IdentityColumn strategy means EF leaves AlarmId
                    // out of its INSERT statements and reads back the value the database assigned.
                    b.Property<long>("AlarmId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    // Strings without IsRequired map to nullable columns. nvarchar(48) caps the
                    // value at 48 characters, the same width LiveAlarm uses for AlarmType and
                    // AlarmState.
                    b.Property<string>("AlarmState")
                        .HasColumnType("nvarchar(48)");

                    b.Property<string>("AlarmType")
                        .HasColumnType("nvarchar(48)");

                    // Every entity in this model that has CreatedBy declares it as nvarchar(16),
                    // so a longer value is rejected by SQL Server when saved.
                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    // DateTimeOffset maps to datetimeoffset, which keeps the UTC offset alongside
                    // the time. Because the type is non-nullable, the column is NOT NULL.
                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    // byte maps to tinyint, so DeviceIndex ranges from 0 to 255. Alarm, LiveAlarm,
                    // LiveReading, Reading, DeviceSetting and ReadingHistory all use this type for
                    // DeviceIndex.
                    b.Property<byte>("DeviceIndex")
                        .HasColumnType("tinyint");

                    b.Property<DateTimeOffset>("EventDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("ExternalId")
                        .HasColumnType("nvarchar(16)");

                    // With no explicit name, EF's default primary key constraint name is PK_
                    // followed by the table name, here PK_Alarm.
                    b.HasKey("AlarmId");

                    // This overload passes the index name explicitly, so the database index is
                    // called IX_Alarm_AlarmState. The index is non-unique, so many alarms may
                    // share a state.
                    b.HasIndex(new[] { "AlarmState" }, "IX_Alarm_AlarmState");

                    b.HasIndex(new[] { "AlarmType" }, "IX_Alarm_AlarmType");

                    b.HasIndex(new[] { "ExternalId" }, "IX_Alarm_ExternalId");

                    // Pins the table name to Alarm. Without this call EF would take the name from
                    // the context's DbSet property or the entity type.
                    b.ToTable("Alarm");
                });

            // Circuit uses table-per-hierarchy mapping: the Discriminator column tells EF which
            // CLR type a row becomes when read. The key is a Guid rather than an IDENTITY column.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.CircuitEF", b =>
                {
                    // For a Guid key marked ValueGeneratedOnAdd, EF's SQL Server provider
                    // generates a sequential Guid on the client when the entity is added. A new
                    // circuit therefore has its id before the INSERT runs.
                    b.Property<Guid>("CircuitId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    // nvarchar(1028) allows names up to 1028 characters. The index IX_Circuit_Name
                    // below is built on this column.
                    b.Property<string>("CircuitName")
                        .HasColumnType("nvarchar(1028)");

                    // Value types such as int and bool map to NOT NULL columns, so a CircuitNumber
                    // or IsAvailable that is never set is stored as 0.
                    b.Property<int>("CircuitNumber")
                        .HasColumnType("int");

                    // ControllerId is non-nullable. The relationship block near the end of this
                    // method makes it a required foreign key to Controller, with Restrict on
                    // delete.
                    b.Property<Guid>("ControllerId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    // IsRequired makes Discriminator NOT NULL. EF fills it from the configured
                    // discriminator value on insert, so application code does not set it.
                    b.Property<string>("Discriminator")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<bool>("IsAvailable")
                        .HasColumnType("bit");

                    // Circuit, Controller and Sensor declare LastUpdatedBy as nvarchar(max), while
                    // every other entity here that has the field uses nvarchar(16).
                    b.Property<string>("LastUpdatedBy")
                        .HasColumnType("nvarchar(max)");

                    b.Property<DateTimeOffset?>("LastUpdatedDate")
                        .HasColumnType("datetimeoffset");

                    // LimiterDeviceId and ProcessTagId are nullable Guids, so the relationships
                    // built on them below are optional and a circuit may have neither.
                    b.Property<Guid?>("LimiterDeviceId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid?>("ProcessTagId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("RegistrationStatus")
                        .HasColumnType("nvarchar(16)");

                    b.HasKey("CircuitId");

                    // Two indexes are given explicit names. The unnamed indexes on LimiterDeviceId
                    // and ProcessTagId get EF's default names, IX_Circuit_LimiterDeviceId and
                    // IX_Circuit_ProcessTagId.
                    b.HasIndex(new[] { "CircuitName" }, "IX_Circuit_Name");

                    b.HasIndex(new[] { "ControllerId" }, "IX_Circuit_ControllerId");

                    b.HasIndex("LimiterDeviceId");

                    b.HasIndex("ProcessTagId");

                    b.ToTable("Circuit");

                    // Rows of the base CircuitEF type are stored with the discriminator value
                    // Circuit.
                    b.HasDiscriminator<string>("Discriminator").HasValue("Circuit");
                });

            // Controller is keyed by a client-generated Guid. ControllerType is required while
            // ControllerSubType may be null. Each controller links to exactly one NetworkDevice
            // and, optionally, to one Panel.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", b =>
                {
                    b.Property<Guid>("ControllerId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("ControllerSubType")
                        .HasColumnType("nvarchar(32)");

                    // IsRequired turns ControllerType into a NOT NULL column, so a controller
                    // saved with a null type is rejected.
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

                    // NetworkDeviceId is a non-nullable Guid, and the relationship set later makes
                    // it a required foreign key to NetworkDevice.
                    b.Property<Guid>("NetworkDeviceId")
                        .HasColumnType("uniqueidentifier");

                    // PanelId is nullable, which is what makes a controller's Panel link optional.
                    b.Property<Guid?>("PanelId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("RegistrationStatus")
                        .HasColumnType("nvarchar(16)");

                    b.HasKey("ControllerId");

                    b.HasIndex(new[] { "Name" }, "IX_Controller_Name");

                    b.HasIndex(new[] { "NetworkDeviceId" }, "IX_Controller_NetworkDeviceId");

                    b.HasIndex(new[] { "PanelId" }, "IX_Controller_PanelId");

                    b.ToTable("Controller");
                });

            // DTM holds only its key column. The SensorEF relationship at the end of this method
            // links many sensors to one DTM through the optional DtmId, and DTMEF exposes them as
            // RTDs.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.DTMEF", b =>
                {
                    b.Property<Guid>("DtmId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.HasKey("DtmId");

                    b.ToTable("DTM");
                });

            // Device carries a bigint IDENTITY Id as its primary key and a separate DeviceId Guid.
            // The DeviceId index is non-unique, so the database does not stop two rows from
            // sharing a DeviceId.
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

                    // EndDate is nullable while StartDate is required, so a device row can exist
                    // with a start and no end.
                    b.Property<DateTimeOffset?>("EndDate")
                        .HasColumnType("datetimeoffset");

                    // ExternalId and SerialNumber are required, so they become NOT NULL columns
                    // capped at 16 and 8 characters respectively.
                    b.Property<string>("ExternalId")
                        .IsRequired()
                        .HasColumnType("nvarchar(16)");

                    b.Property<string>("SerialNumber")
                        .IsRequired()
                        .HasColumnType("nvarchar(8)");

                    b.Property<DateTimeOffset>("StartDate")
                        .HasColumnType("datetimeoffset");

                    b.HasKey("Id");

                    // IX_Device_DeviceId and IX_Device_ExternalId are separate non-unique indexes.
                    // Duplicate DeviceId or ExternalId values are not rejected by either.
                    b.HasIndex(new[] { "DeviceId" }, "IX_Device_DeviceId");

                    b.HasIndex(new[] { "ExternalId" }, "IX_Device_ExternalId");

                    b.ToTable("Device");
                });

            // DeviceSetting is keyed by a bigint IDENTITY SettingId and indexes DeviceId,
            // StartDate and EndDate separately. CurrentValue and RequestedValue are both free text
            // up to 1028 characters.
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

                    b.Property<string>("CurrentValue")
                        .HasColumnType("nvarchar(1028)");

                    b.Property<Guid>("DeviceId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<byte>("DeviceIndex")
                        .HasColumnType("tinyint");

                    // EndDate is nullable and StartDate is not. Each has its own index, declared
                    // below.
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

                    b.Property<string>("SettingUnit")
                        .HasColumnType("nvarchar(32)");

                    b.Property<DateTimeOffset>("StartDate")
                        .HasColumnType("datetimeoffset");

                    b.HasKey("SettingId");

                    b.HasIndex(new[] { "DeviceId" }, "IX_DeviceSetting_DeviceId");

                    b.HasIndex(new[] { "EndDate" }, "IX_DeviceSetting_EndDate");

                    b.HasIndex(new[] { "StartDate" }, "IX_DeviceSetting_StartDate");

                    b.ToTable("DeviceSetting");
                });

            // FirmwareInfo pairs an IDENTITY Id key with a FirmwareInfoId Guid.
            // FirmwareUpdateProgress also has a FirmwareInfoId column, but no relationship between
            // the two entities is configured in this model.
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

                    // MD5Hash and SHA1Hash are text up to 48 characters. An MD5 digest written in
                    // hex is 32 characters and a SHA-1 digest 40, so either fits in that form.
                    b.Property<string>("MD5Hash")
                        .HasColumnType("nvarchar(48)");

                    b.Property<string>("SHA1Hash")
                        .HasColumnType("nvarchar(48)");

                    b.Property<string>("Version")
                        .HasColumnType("nvarchar(80)");

                    b.HasKey("Id");

                    b.HasIndex(new[] { "FileName" }, "IX_FirmwareInfo_FileName");

                    b.HasIndex(new[] { "FirmwareInfoId" }, "IX_FirmwareInfo_FirmwareInfoId");

                    b.ToTable("FirmwareInfo");
                });

            // Each progress row has an IDENTITY Id, non-nullable DeviceId and FirmwareInfoId
            // Guids, and its own index on DeviceId, FirmwareInfoId and VersionNumber.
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

                    // short maps to smallint, which ranges from -32768 to 32767, and Status is a
                    // plain int column. Neither has a range check here beyond its column type.
                    b.Property<short>("Progress")
                        .HasColumnType("smallint");

                    b.Property<int>("Status")
                        .HasColumnType("int");

                    // UpdateCompletedDate is nullable while UpdateStartedDate is not, so a row can
                    // hold a start time with no completion time.
                    b.Property<DateTimeOffset?>("UpdateCompletedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<DateTimeOffset>("UpdateStartedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("VersionNumber")
                        .HasColumnType("nvarchar(80)");

                    b.HasKey("Id");

                    b.HasIndex(new[] { "DeviceId" }, "IX_FirmwareUpdateProgress_DeviceId");

                    b.HasIndex(new[] { "FirmwareInfoId" }, "IX_FirmwareUpdateProgress_FirmwareInfoId");

                    b.HasIndex(new[] { "VersionNumber" }, "IX_FirmwareUpdateProgress_VersionNumber");

                    b.ToTable("FirmwareUpdateProgress");
                });

            // Iso rows hold a name and two paths, each up to 1028 characters. The key is the
            // IDENTITY IsoId and the only other index is on DeviceId.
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

                    b.HasIndex(new[] { "DeviceId" }, "IX_Iso_DeviceId");

                    b.ToTable("Iso");
                });

            // This entry keys LiveAlarm on LiveAlarmId alone and leaves AlarmType and AlarmState
            // optional. The composite clustered key and the NOT NULL columns that SqlUp creates
            // appear only in the database, not in this model.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.LiveAlarmEF", b =>
                {
                    // LiveAlarmId is an IDENTITY column in both scripts, so EF leaves it to the
                    // database on insert. It is the last column of SqlUp's clustered key in DESC
                    // order, so ids 5 and 9 for the same DeviceId, AlarmType and DeviceIndex are
                    // stored 9 first.
                    b.Property<long>("LiveAlarmId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("AlarmState")
                        .HasColumnType("nvarchar(48)");

                    // AlarmType and AlarmState are nullable in this model but NOT NULL in the
                    // table SqlUp builds. A LiveAlarmEF saved with either one null is therefore
                    // refused by SQL Server, not by EF.
                    b.Property<string>("AlarmType")
                        .HasColumnType("nvarchar(48)");

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    // DeviceId, AlarmType and DeviceIndex lead SqlUp's clustered key, so rows for
                    // one device and alarm type are stored together. The update trigger matches
                    // CircuitAlarmReport rows on these same three values, comparing DeviceId to
                    // CircuitId.
                    b.Property<Guid>("DeviceId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<byte>("DeviceIndex")
                        .HasColumnType("tinyint");

                    // Both triggers hand EventDate to procCircuitAlarmReport and write it into the
                    // CircuitAlarmReport state columns. They hold it in datetime variables, which
                    // drop the offset.
                    b.Property<DateTimeOffset>("EventDate")
                        .HasColumnType("datetimeoffset");

                    // The update trigger treats LastUpdatedBy as the acting user and stores it in
                    // AlarmUserAcked on acknowledgement. The insert trigger passes CreatedBy
                    // instead.
                    b.Property<string>("LastUpdatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset?>("LastUpdatedDate")
                        .HasColumnType("datetimeoffset");

                    b.HasKey("LiveAlarmId");

                    b.ToTable("LiveAlarm");
                });

            // Each LiveReading row holds a float Value with its text ReadingType and Unit for a
            // DeviceId and DeviceIndex. No index besides the primary key is declared here, so a
            // filter on DeviceId has no supporting index in this model.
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

                    // double maps to SQL float, an 8-byte binary floating-point type, so a decimal
                    // value such as 0.1 is stored approximately.
                    b.Property<double>("Value")
                        .HasColumnType("float");

                    b.HasKey("LiveReadingId");

                    b.ToTable("LiveReading");
                });

            // Location is keyed by a client-generated Guid, requires a Name, and has a nullable
            // TerminateDate.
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

                    // This unique index takes EF's default name, IX_Location_Name. If two Location
                    // rows named North are added, the second fails at SaveChanges with a
                    // unique-key violation.
                    b.HasIndex("Name")
                        .IsUnique();

                    b.ToTable("Location");
                });

            // Message rows are keyed by an IDENTITY MessageId, and no other index is declared.
            // Sender, recipient, subject and timestamps are separate columns.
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

                    // Data is nvarchar(max), so it has no length cap, unlike the fixed-width text
                    // columns beside it.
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

            // NetworkDevice is keyed by a client-generated Guid and links optionally to one
            // Location through the nullable LocationId. DeviceType is required, while
            // FirmwareVersion and FirmwareDate are optional.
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

            // Notes are tied to a device by DeviceId through a non-unique index, so a device may
            // have many notes. The update trigger in SqlUp reads this table by DeviceId and copies
            // one note's text, date and author into CircuitAlarmReport, choosing the note by the
            // largest computed NoteDate.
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

                    b.HasIndex(new[] { "DeviceId" }, "IX_Notes_DeviceId");

                    b.ToTable("Notes");
                });

            // Panel uses table-per-hierarchy mapping. PanelEF and the six derived panel types
            // configured below share the Panel table and are told apart by the Discriminator
            // value, which is Panel for the base type.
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

            // ProcessTag has the same layout as Location: a client-generated Guid key, a required
            // Name and a nullable TerminateDate.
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

                    // The unique index on Name, named IX_ProcessTag_Name by default, rejects a
                    // second process tag with the same name when changes are saved.
                    b.HasIndex("Name")
                        .IsUnique();

                    b.ToTable("ProcessTag");
                });

            // Reading is keyed by an IDENTITY ReadingId and declares no other index. Its
            // ExternalId is text up to 16 characters, whereas ReadingHistory uses a bigint
            // ExternalId.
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

            // ReadingHistory stores ReadingType and Unit as tinyint codes rather than text, and
            // ReadingValue as float.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ReadingHistoryEF", b =>
                {
                    b.Property<long>("ReadingId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<byte>("DeviceIndex")
                        .HasColumnType("tinyint");

                    // This ExternalId is bigint, unlike the nvarchar(16) ExternalId on Alarm,
                    // Device, Message and Reading, so matching it against those needs a
                    // conversion.
                    b.Property<long>("ExternalId")
                        .HasColumnType("bigint");

                    b.Property<DateTimeOffset>("OccurredAt")
                        .HasColumnType("datetimeoffset");

                    b.Property<byte>("ReadingType")
                        .HasColumnType("tinyint");

                    b.Property<double>("ReadingValue")
                        .HasColumnType("float");

                    b.Property<byte>("Unit")
                        .HasColumnType("tinyint");

                    b.HasKey("ReadingId");

                    // The composite index is ordered ExternalId, ReadingType, DeviceIndex,
                    // OccurredAt, so a query that fixes the first three and ranges over OccurredAt
                    // can seek on it. IncludeProperties stores ReadingValue and Unit in the index
                    // leaves, so such a query can return them without reading the base table.
                    b.HasIndex(new[] { "ExternalId", "ReadingType", "DeviceIndex", "OccurredAt" }, "IX_ReadingHistory_ExternalId_ReadingType_DeviceIndex_OccurredAt")
                        .IncludeProperties(new[] { "ReadingValue", "Unit" });

                    b.ToTable("ReadingHistory");
                });

            // Each sensor belongs to exactly one Circuit through the required CircuitId and
            // optionally to one DTM through DtmId. SensorName and SensorType are required text
            // columns.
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

                    // DtmAddress is a non-nullable int, so it is stored as 0 even for a sensor
                    // with no DtmId.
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

            // SystemSnapshot is keyed by a client-generated Guid and holds a Timestamp plus
            // display fields. Icon is nvarchar(max), and no index besides the key is declared.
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

            // Each derived panel entity names PanelEF as its base and sets the discriminator value
            // for its rows. For example, an AccutronPanelEF is saved with Discriminator set to
            // AccutronPanel and comes back as that type when read.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.AccutronPanelEF", b =>
                {
                    b.HasBaseType("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF");

                    b.HasDiscriminator().HasValue("AccutronPanel");
                });

            // Same pattern as the Accutron panel, with GenesisDuoPanel as the stored value and no
            // columns of its own.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.GenesisDuoPanelEF", b =>
                {
                    b.HasBaseType("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF");

                    b.HasDiscriminator().HasValue("GenesisDuoPanel");
                });

            // GenesisPanel adds ExternalId as a nullable column on the shared Panel table, so rows
            // of the other panel types hold NULL there.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.GenesisPanelEF", b =>
                {
                    b.HasBaseType("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF");

                    b.Property<string>("ExternalId")
                        .HasColumnType("nvarchar(16)");

                    b.HasDiscriminator().HasValue("GenesisPanel");
                });

            // NGC30Panel, NGC40Panel and NVentPanel follow the same pattern: no extra columns,
            // only their own discriminator value in the Panel table.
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

            // This second block for CircuitEF holds only its relationships. The first block
            // declared its columns and indexes.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.CircuitEF", b =>
                {
                    // Every circuit must have a Controller, which lists it in Circuits. Restrict
                    // means deleting a controller that still has circuits is refused instead of
                    // cascading to them.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", "Controller")
                        .WithMany("Circuits")
                        .HasForeignKey("ControllerId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    // LimiterDevice is a second, optional link to ControllerEF with no inverse
                    // collection. With no OnDelete given, EF's default for an optional
                    // relationship is ClientSetNull, which clears LimiterDeviceId on tracked
                    // circuits when that controller is deleted.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", "LimiterDevice")
                        .WithMany()
                        .HasForeignKey("LimiterDeviceId");

                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ProcessTagEF", "ProcessTag")
                        .WithMany()
                        .HasForeignKey("ProcessTagId");
                });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", b =>
                {
                    // Every controller must have a NetworkDevice. Restrict keeps a NetworkDevice
                    // that controllers still reference from being removed by a cascade.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NetworkDeviceEF", "NetworkDevice")
                        .WithMany()
                        .HasForeignKey("NetworkDeviceId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    // The Panel link is optional because PanelId is a Guid?, and PanelEF lists its
                    // controllers in Controllers.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF", "Panel")
                        .WithMany("Controllers")
                        .HasForeignKey("PanelId");
                });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NetworkDeviceEF", b =>
                {
                    // The Location link is optional, and LocationEF has no navigation back to its
                    // network devices.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.LocationEF", "Location")
                        .WithMany()
                        .HasForeignKey("LocationId");
                });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF", b =>
                {
                    // Because Panel is a hierarchy, this optional NetworkDevice link applies to
                    // every derived panel type as well.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NetworkDeviceEF", "NetworkDevice")
                        .WithMany()
                        .HasForeignKey("NetworkDeviceId");
                });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.SensorEF", b =>
                {
                    // Every sensor must have a Circuit, which lists it in Sensors. Restrict means
                    // a circuit that still has sensors cannot be deleted until those sensors are
                    // removed or moved to another circuit.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.CircuitEF", "Circuit")
                        .WithMany("Sensors")
                        .HasForeignKey("CircuitId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    // The DTM link is optional because DtmId is nullable, and DTMEF lists the
                    // linked sensors in a collection named RTDs.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.DTMEF", "Dtm")
                        .WithMany("RTDs")
                        .HasForeignKey("DtmId");
                });
#pragma warning restore 612, 618
        }
    }
}
