/*
 * Rebuilds the dbo.CircuitAlarmReport table with new column names and types, as an EF Core
 * migration driven by raw SQL. Up works in four steps, in this order: it renames the live table
 * aside, creates the new table under the old name, copies the qualifying rows across with nulls
 * replaced, drops the renamed table, and then attaches named default constraints. Each of these
 * SQL batches relies on names freed or objects left by the one before it. Down copies the current
 * rows into a session temp table, drops the table, re-creates it in its earlier shape and puts the
 * rows back with their Id values kept. BuildTargetModel records the EF model snapshot, and none of
 * its entities maps CircuitAlarmReport.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Galvinia.TraceNetCloud.Data.EntityFramework;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Migrations
{
    /// <summary>
    /// The DbContext attribute binds this migration to EFContext. The Migration attribute supplies
    /// the ID that EF writes to its migrations history table once Up has run, and that it uses to
    /// decide whether Up is still pending. Migrations apply in the sort order of these IDs, so
    /// editing the ID changes where this one runs, or makes EF treat it as not yet applied.
    /// </summary>
    [DbContext(typeof(EFContext))]
    [Migration("20231108002519_UpdateCircuitAlarmReportDataTypes")]
    public class UpdateCircuitAlarmReportDataTypes : Migration
    {
        /// <summary>
        /// First Up batch. sp_rename moves the existing table to CircuitAlarmReport_Old, which
        /// frees the name for the new table while the old rows stay readable for the copy. The
        /// renamed table keeps its primary key constraint name, and constraint names must be unique
        /// within a schema, so PK_CircuitAlarmReport is dropped here so that the new table can
        /// declare it. Each index drop is guarded by IF EXISTS against sys.indexes for the renamed
        /// object, so the batch still succeeds when either index is absent.
        /// </summary>
        private const string SqlUp_RenameCircuitAlarmReport = @"
EXEC sp_rename 'dbo.CircuitAlarmReport', 'CircuitAlarmReport_Old'

ALTER TABLE [dbo].[CircuitAlarmReport_Old] DROP CONSTRAINT [PK_CircuitAlarmReport] WITH ( ONLINE = OFF )
GO

IF EXISTS (SELECT * FROM sys.indexes WHERE name = N'IX_CircuitAlarmReport_CircuitId_AlarmType_DeviceIndex' AND object_id = OBJECT_ID(N'dbo.CircuitAlarmReport_Old'))
BEGIN
	DROP INDEX [IX_CircuitAlarmReport_CircuitId_AlarmType_DeviceIndex] ON [dbo].[CircuitAlarmReport_Old]
END
GO

IF EXISTS (SELECT * FROM sys.indexes WHERE name = N'IX_CircuitAlarmReport_NormalState' AND object_id = OBJECT_ID(N'dbo.CircuitAlarmReport_Old'))
BEGIN
	DROP INDEX [IX_CircuitAlarmReport_NormalState] ON [dbo].[CircuitAlarmReport_Old]
END
GO
";

        /// <summary>
        /// Second Up batch, creating the table in its new shape. Compared with the shape Down
        /// re-creates, the name columns become nvarchar(1028), the four state timestamps and
        /// NoteDateTime become datetimeoffset(7), SensorValue becomes float, DeviceIndex becomes
        /// tinyint with an inline default of 0, and ControllerId, ControllerName, ControllerType
        /// and LocationId become NOT NULL. The clustered key is CircuitId, AlarmType, DeviceIndex,
        /// then Id descending. For example, Ids 7, 12 and 30 that share those three values are
        /// stored in the order 30, 12, 7.
        /// </summary>
        private const string SqlUp_CreateCircuitAlarmReport = @"
CREATE TABLE [dbo].[CircuitAlarmReport](
	[Id] bigint IDENTITY(1,1) NOT NULL,
	[LocationName] nvarchar(1028) NOT NULL,
	[CircuitId] uniqueidentifier NOT NULL,
	[CircuitName] nvarchar(1028) NOT NULL,
	[AlarmType] nvarchar(48) NOT NULL,
	[AlarmThreshold] numeric(30, 2) NULL,
	[SensorValue] float NULL,
	[Unit] varchar(32) NOT NULL,
	[ThresholdSensorValueDelta] numeric(30, 2) NULL,
	[NormalState] datetimeoffset(7) NULL,
	[ActiveState] datetimeoffset(7) NULL,
	[AcknowledgingState] datetimeoffset(7) NULL,
	[AcknowledgedState] datetimeoffset(7) NULL,
	[AlarmUserAcked] nvarchar(16) NULL,
	[RecentCircuitNote] text NULL,
	[NoteDateTime] datetimeoffset(7) NULL,
	[NotedBy] nvarchar(16) NULL,
	[PanelName] nvarchar(1028) NULL,
	[ControllerId] uniqueidentifier NOT NULL,
	[ControllerName] nvarchar(1028) NOT NULL,
	[ControllerType] nvarchar(32) NOT NULL,
	[LocationId] uniqueidentifier NOT NULL,
	[PanelId] uniqueidentifier NULL,
	[DeviceIndex] tinyint NOT NULL DEFAULT (0),
	[SensorReadings] nvarchar(max) NULL,
	[IsTerminated] bit NOT NULL,
 CONSTRAINT [PK_CircuitAlarmReport] PRIMARY KEY CLUSTERED 
(
	[CircuitId] ASC,
	[AlarmType] ASC,
	[DeviceIndex] ASC,
	[Id] DESC
)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]
GO";

        /// <summary>
        /// Third Up batch. The INSERT has no column list, so SQL Server fills the non-identity
        /// columns of the new table in declaration order. The 25 selected expressions line up one
        /// to one, which is how Location lands in LocationName and Panel lands in PanelName, and
        /// adding or moving a column on either side shifts every value after it. Id is not
        /// selected, so each copied row gets a fresh identity value instead of its old Id. ISNULL
        /// supplies '' or 0 for four columns that the new table declares NOT NULL.
        /// </summary>
        private const string SqlUp_TransferCircuitAlarmReport = @"
SET ANSI_WARNINGS OFF
INSERT INTO CircuitAlarmReport
SELECT 
	   [Location]
      ,[CircuitId]
      ,[CircuitName]
      ,[AlarmType]
      ,[AlarmThreshold]
      ,[SensorValue]
      ,ISNULL([Unit], '') Unit
      ,[ThresholdSensorValueDelta]
      ,[NormalState]
      ,[ActiveState]
      ,[AcknowledgingState]
      ,[AcknowledgedState]
      ,[AlarmUserAcked]
      ,[RecentCircuitNote]
      ,[NoteDateTime]
      ,[NotedBy]
      ,[Panel]
      ,[ControllerId]
      ,ISNULL([ControllerName], '') ControllerName
      ,ISNULL([ControllerType], '') ControllerType
      ,[LocationId]
      ,[PanelId]
      ,ISNULL([DeviceIndex], 0) DeviceIndex
      ,[SensorReadings]
      ,[IsTerminated]
FROM CircuitAlarmReport_Old
WHERE
	ControllerId IS NOT NULL
	AND LocationId IS NOT NULL
SET ANSI_WARNINGS ON

DROP TABLE CircuitAlarmReport_Old
";

        /// <summary>
        /// Fourth Up batch. It adds defaults of 0 for AlarmThreshold, SensorValue,
        /// ThresholdSensorValueDelta and IsTerminated, and '' for Unit. These defaults apply only
        /// to later inserts that omit the column and leave the copied rows as they are. Constraint
        /// names are unique per schema, so a default still held by the renamed table under one of
        /// these names would clash until that table is dropped; running this batch after the
        /// transfer avoids that. The IsTerminated default has no name, so SQL Server generates one.
        /// </summary>
        private const string SqlUp_TransferCircuitAlarmReportConstraints = @"
ALTER TABLE [dbo].[CircuitAlarmReport] ADD CONSTRAINT [DF_CircuitAlarmReport_AlarmThreshold]  DEFAULT ((0)) FOR [AlarmThreshold]
GO
ALTER TABLE [dbo].[CircuitAlarmReport] ADD CONSTRAINT [DF_CircuitAlarmReport_SensorValue]  DEFAULT ((0)) FOR [SensorValue]
GO
ALTER TABLE [dbo].[CircuitAlarmReport] ADD CONSTRAINT [DF_CircuitAlarmReport_Unit]  DEFAULT ('') FOR [Unit]
GO
ALTER TABLE [dbo].[CircuitAlarmReport] ADD CONSTRAINT [DF_CircuitAlarmReport_ThresholdSensorValueDelta]  DEFAULT ((0)) FOR [ThresholdSensorValueDelta]
GO
ALTER TABLE [dbo].[CircuitAlarmReport] ADD DEFAULT ((0)) FOR [IsTerminated]
GO";
        /// <summary>
        /// Down script. The current rows, Id included, are first copied into the temp table
        /// #CircuitAlarmReport, whose Id is a plain bigint, so the values are held unchanged. The
        /// real table is then dropped if it exists as a user table. It is re-created with Location
        /// and Panel in place of LocationName and PanelName, datetime instead of datetimeoffset,
        /// numeric(30,2) for SensorValue, an int DeviceIndex, nullable controller and location
        /// columns, and a clustered key of CircuitId, AlarmType and Id ascending. The temp table
        /// belongs to the session, so it outlasts the drop and feeds the reinsert.
        /// </summary>
        private const string SqlDown = @"
CREATE TABLE #CircuitAlarmReport(
	[Id] [bigint] NOT NULL,
	[LocationName] [varchar](50) NOT NULL,
	[CircuitId] [uniqueidentifier] NOT NULL,
	[CircuitName] [varchar](256) NOT NULL,
	[AlarmType] [varchar](50) NOT NULL,
	[AlarmThreshold] [numeric](30, 2) NULL,
	[SensorValue] [numeric](30, 2) NULL,
	[Unit] [varchar](50) NOT NULL,
	[ThresholdSensorValueDelta] [numeric](30, 2) NULL,
	[NormalState] [datetime] NULL,
	[ActiveState] [datetime] NULL,
	[AcknowledgingState] [datetime] NULL,
	[AcknowledgedState] [datetime] NULL,
	[AlarmUserAcked] [varchar](50) NULL,
	[RecentCircuitNote] [text] NULL,
	[NoteDateTime] [datetime] NULL,
	[NotedBy] [varchar](50) NULL,
	[PanelName] [varchar](256) NULL,
	[ControllerId] [uniqueidentifier] NULL,
	[ControllerName] [nvarchar](256) NULL,
	[ControllerType] [nvarchar](32) NULL,
	[LocationId] [uniqueidentifier] NULL,
	[PanelId] [uniqueidentifier] NULL,
	[DeviceIndex] [int] NULL,
	[SensorReadings] [nvarchar](max) NULL,
	[IsTerminated] [bit] NOT NULL,)

INSERT INTO #CircuitAlarmReport
SELECT 
	   [Id]
      ,[LocationName]
      ,[CircuitId]
      ,[CircuitName]
      ,[AlarmType]
      ,[AlarmThreshold]
      ,[SensorValue]
      ,[Unit]
      ,[ThresholdSensorValueDelta]
      ,[NormalState]
      ,[ActiveState]
      ,[AcknowledgingState]
      ,[AcknowledgedState]
      ,[AlarmUserAcked]
      ,[RecentCircuitNote]
      ,[NoteDateTime]
      ,[NotedBy]
      ,[PanelName]
      ,[ControllerId]
      ,[ControllerName]
      ,[ControllerType]
      ,[LocationId]
      ,[PanelId]
      ,[DeviceIndex]
      ,[SensorReadings]
      ,[IsTerminated]
FROM CircuitAlarmReport

GO

IF EXISTS (SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[CircuitAlarmReport]') AND type in (N'U'))
	DROP TABLE [dbo].[CircuitAlarmReport]
GO

CREATE TABLE [dbo].[CircuitAlarmReport](
	[Id] [bigint] IDENTITY(1,1) NOT NULL,
	[Location] [varchar](50) NOT NULL,
	[CircuitId] [uniqueidentifier] NOT NULL,
	[CircuitName] [varchar](256) NOT NULL,
	[AlarmType] [varchar](50) NOT NULL,
	[AlarmThreshold] [numeric](30, 2) NULL,
	[SensorValue] [numeric](30, 2) NULL,
	[Unit] [varchar](50) NOT NULL,
	[ThresholdSensorValueDelta] [numeric](30, 2) NULL,
	[NormalState] [datetime] NULL,
	[ActiveState] [datetime] NULL,
	[AcknowledgingState] [datetime] NULL,
	[AcknowledgedState] [datetime] NULL,
	[AlarmUserAcked] [varchar](50) NULL,
	[RecentCircuitNote] [text] NULL,
	[NoteDateTime] [datetime] NULL,
	[NotedBy] [varchar](50) NULL,
	[Panel] [varchar](256) NULL,
	[ControllerId] [uniqueidentifier] NULL,
	[ControllerName] [nvarchar](256) NULL,
	[ControllerType] [nvarchar](32) NULL,
	[LocationId] [uniqueidentifier] NULL,
	[PanelId] [uniqueidentifier] NULL,
	[DeviceIndex] [int] NULL,
	[SensorReadings] [nvarchar](max) NULL,
	[IsTerminated] [bit] NOT NULL,
 CONSTRAINT [PK_CircuitAlarmReport] PRIMARY KEY CLUSTERED 
(
	[CircuitId] ASC,
	[AlarmType] ASC,
	[Id] ASC
)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]
GO

ALTER TABLE [dbo].[CircuitAlarmReport] ADD  CONSTRAINT [DF_CircuitAlarmReport_AlarmThreshold]  DEFAULT ((0)) FOR [AlarmThreshold]
GO

ALTER TABLE [dbo].[CircuitAlarmReport] ADD  CONSTRAINT [DF_CircuitAlarmReport_SensorValue]  DEFAULT ((0)) FOR [SensorValue]
GO

ALTER TABLE [dbo].[CircuitAlarmReport] ADD  CONSTRAINT [DF_CircuitAlarmReport_Unit]  DEFAULT ('') FOR [Unit]
GO

ALTER TABLE [dbo].[CircuitAlarmReport] ADD  CONSTRAINT [DF_CircuitAlarmReport_ThresholdSensorValueDelta]  DEFAULT ((0)) FOR [ThresholdSensorValueDelta]
GO

ALTER TABLE [dbo].[CircuitAlarmReport] ADD  DEFAULT ((0)) FOR [IsTerminated]
GO

SET ANSI_WARNINGS OFF
SET IDENTITY_INSERT CircuitAlarmReport ON
INSERT INTO CircuitAlarmReport ([Id], [Location], [CircuitId], [CircuitName], [AlarmType], [AlarmThreshold], [SensorValue], [Unit], [ThresholdSensorValueDelta], [NormalState], [ActiveState], [AcknowledgingState], [AcknowledgedState],
	[AlarmUserAcked], [RecentCircuitNote], [NoteDateTime], [NotedBy], [Panel], [ControllerId], [ControllerName], [ControllerType], [LocationId], [PanelId], [DeviceIndex], [SensorReadings], [IsTerminated])
SELECT * FROM #CircuitAlarmReport
SET IDENTITY_INSERT CircuitAlarmReport OFF
SET ANSI_WARNINGS ON

DROP TABLE #CircuitAlarmReport
";
        /// <summary>
        /// Applies the four batches in the order the table swap depends on: rename the table and
        /// free the key name, create the new table, copy the rows and drop the old table, then add
        /// the defaults. Moving a step breaks a later one. For example, creating the table before
        /// the rename fails because the name CircuitAlarmReport is still taken.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.Sql(SqlUp_RenameCircuitAlarmReport);
            // Runs only after the rename, because both the table name and the
            // PK_CircuitAlarmReport constraint name must already be free.
            migrationBuilder.Sql(SqlUp_CreateCircuitAlarmReport);
            // Rows whose ControllerId or LocationId is null are excluded by the WHERE clause,
            // because those columns are now NOT NULL. Such rows are gone once
            // CircuitAlarmReport_Old is dropped at the end of the same batch. ANSI_WARNINGS is off
            // during the insert, so a string longer than its new column is cut down instead of
            // failing the statement. For example, a 20-character AlarmUserAcked or NotedBy value
            // keeps only its first 16 characters.
            migrationBuilder.Sql(SqlUp_TransferCircuitAlarmReport);
            // Runs last, after the old table and any defaults attached to it are gone, so the new
            // constraint names cannot collide.
            migrationBuilder.Sql(SqlUp_TransferCircuitAlarmReportConstraints);
        }

        /// <summary>
        /// Rebuilds the earlier table shape from the data present at rollback time. It cannot reuse
        /// CircuitAlarmReport_Old, because Up has already dropped it.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Runs the whole Down script as one Sql operation. For the reinsert, IDENTITY_INSERT
            // is switched on so the saved Ids go back into the identity column, and SELECT *
            // relies on the temp table listing its columns in the same order as the explicit
            // insert list. Values narrow on the way into the temp table: a datetimeoffset keeps
            // its local date and time but loses its offset and drops to datetime precision, and a
            // SensorValue of 3.14159 becomes 3.14 in numeric(30,2). Rows excluded by Up are not
            // restored.
            migrationBuilder.Sql(SqlDown);
        }

        /// <summary>
        /// Builds the snapshot of the whole EF model as it stands after this migration. EF compares
        /// this snapshot with the current model to work out the next migration, so editing it
        /// changes what later scaffolding generates, not the database. Entities are declared first
        /// with their columns, keys and indexes, then the panel subtypes on top of PanelEF, and
        /// finally the relationships in separate Entity blocks for the same types.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // The model-wide IdentityColumn strategy maps long keys marked ValueGeneratedOnAdd to
            // SQL Server identity columns. The limit of 128 is the identifier length EF respects
            // when it builds or shortens key, constraint and index names.
            modelBuilder
                .HasAnnotation("ProductVersion", "3.1.4")
                .HasAnnotation("Relational:MaxIdentifierLength", 128)
                .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

            // AlarmEF maps to table Alarm, with an identity bigint AlarmId as key. It has named
            // single-column indexes on AlarmState, AlarmType and ExternalId, so lookups by any one
            // of them can use an index.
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

                    // A non-nullable DateTimeOffset maps to a NOT NULL column, so every row must
                    // carry a creation time with its offset.
                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    // DeviceIndex is a byte stored as tinyint, so it holds values from 0 to 255.
                    // The same type is used in DeviceSetting, LiveAlarm, LiveReading, Reading and
                    // ReadingHistory.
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

            // CircuitEF maps to table Circuit, keyed by a Guid that EF generates on add when none
            // is set. ControllerId, LimiterDeviceId and ProcessTagId are the foreign keys wired up
            // in the relationship block further down. The last two are nullable Guids, so those
            // links are optional.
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

                    // The required Discriminator column puts CircuitEF under table-per-hierarchy
                    // mapping. EF writes "Circuit" into it for every row of this type and filters
                    // on that value when reading.
                    b.Property<string>("Discriminator")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<bool>("IsAvailable")
                        .HasColumnType("bit");

                    b.Property<string>("LastUpdatedBy")
                        .HasColumnType("nvarchar(max)");

                    b.Property<DateTimeOffset?>("LastUpdatedDate")
                        .HasColumnType("datetimeoffset");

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

                    // An index without HasName gets a conventional name made from the table and
                    // the column, here IX_Circuit_LimiterDeviceId, and IX_Circuit_ProcessTagId on
                    // the next one.
                    b.HasIndex("LimiterDeviceId");

                    b.HasIndex("ProcessTagId");

                    b.ToTable("Circuit");

                    b.HasDiscriminator<string>("Discriminator").HasValue("Circuit");
                });

            // ControllerEF maps to table Controller, keyed by a generated Guid. ControllerType is
            // required and limited to 32 characters. NetworkDeviceId is a non-nullable Guid, so
            // every controller refers to a network device, while PanelId is nullable and may stay
            // empty. Named indexes cover Name, NetworkDeviceId and PanelId.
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

            // DTMEF holds only its Guid key, in table DTM. Sensors point to it through their
            // nullable DtmId.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.DTMEF", b =>
                {
                    b.Property<Guid>("DtmId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.HasKey("DtmId");

                    b.ToTable("DTM");
                });

            // DeviceEF maps to table Device. Its key is an identity bigint Id, and DeviceId is a
            // separate Guid column with a non-unique index, so the same DeviceId may appear on
            // several rows. ExternalId and SerialNumber are both required, and SerialNumber is
            // limited to 8 characters.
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

            // DeviceSettingEF maps to table DeviceSetting, with an identity SettingId key. A row
            // is tied to a device by its Guid DeviceId and its byte DeviceIndex, and holds
            // RequestedValue and CurrentValue as strings of up to 1028 characters. Indexes on
            // DeviceId, StartDate and EndDate serve lookups by device or by date.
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

                    b.HasIndex("DeviceId")
                        .HasName("IX_DeviceSetting_DeviceId");

                    b.HasIndex("EndDate")
                        .HasName("IX_DeviceSetting_EndDate");

                    b.HasIndex("StartDate")
                        .HasName("IX_DeviceSetting_StartDate");

                    b.ToTable("DeviceSetting");
                });

            // FirmwareInfoEF maps to table FirmwareInfo. It pairs an identity Id key with a
            // separate Guid FirmwareInfoId, and both FirmwareInfoId and FileName are indexed.
            // MD5Hash and SHA1Hash are stored as text of up to 48 characters each.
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

            // FirmwareUpdateProgressEF maps to table FirmwareUpdateProgress. It refers to a device
            // and a firmware record by plain Guid columns; none of the relationship blocks below
            // declares these links. Progress is a short stored as smallint, with a range of -32768
            // to 32767. The nullable UpdateCompletedDate stays null until a value is written.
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

            // IsoEF maps to table Iso, with an identity IsoId key. It holds a name and two paths
            // of up to 1028 characters each for a device, and is indexed by DeviceId.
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

            // LiveAlarmEF maps to table LiveAlarm and carries the same alarm columns as AlarmEF,
            // plus DeviceId and last-update columns. Its key is the only index.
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

                    b.Property<DateTimeOffset>("EventDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("LastUpdatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset?>("LastUpdatedDate")
                        .HasColumnType("datetimeoffset");

                    b.HasKey("LiveAlarmId");

                    b.ToTable("LiveAlarm");
                });

            // LiveReadingEF maps to table LiveReading. It stores one value per device, DeviceIndex
            // and ReadingType, with Value as a double mapped to float. Its key is the only index.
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

            // LocationEF maps to table Location. Name is required and has a unique index,
            // conventionally named IX_Location_Name, so inserting a second location with an
            // existing name fails at the database.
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

            // MessageEF maps to table Message. It stores a message's subject, its nvarchar(max)
            // Data payload, sender and recipient fields, and SentAt and ReceivedAt timestamps. Its
            // key is the only index.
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

            // NetworkDeviceEF maps to table NetworkDevice, with a generated Guid key. DeviceType
            // is required, and the nullable LocationId link is indexed under the conventional name
            // IX_NetworkDevice_LocationId.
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

            // NotesEF maps to table Notes. Each note has identity NoteId as key and an
            // nvarchar(max) NoteText, and belongs to a DeviceId that has its own named index.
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

            // PanelEF is the base of the panel hierarchy. It and every subtype share table Panel,
            // and the required Discriminator column holds "Panel" for base rows and the subtype's
            // own value for the others. EF uses that value to pick the CLR type when it
            // materializes a row.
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

            // ProcessTagEF maps to table ProcessTag. Name is required and unique, so two tags
            // cannot share a name. TerminateDate is nullable.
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

            // ReadingEF maps to table Reading. It keeps ReadingType and Unit as strings and Value
            // as a double, keyed by identity ReadingId. Apart from that key, it has no index.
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

            // ReadingHistoryEF maps to table ReadingHistory. Unlike ReadingEF, it stores
            // ExternalId as bigint and ReadingType and Unit as tinyint values, which keeps each
            // row narrow.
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

                    b.Property<double>("ReadingValue")
                        .HasColumnType("float");

                    b.Property<byte>("Unit")
                        .HasColumnType("tinyint");

                    b.HasKey("ReadingId");

                    // The composite index is ordered ExternalId, ReadingType, DeviceIndex,
                    // OccurredAt and includes ReadingValue and Unit. Take a query with equality on
                    // the first three columns and a range on OccurredAt, for example ExternalId
                    // 42, one reading type, DeviceIndex 0 and one day of data. It can be answered
                    // from the index alone, because the value and unit it returns are stored in
                    // the index.
                    b.HasIndex("ExternalId", "ReadingType", "DeviceIndex", "OccurredAt")
                        .HasName("IX_ReadingHistory_ExternalId_ReadingType_DeviceIndex_OccurredAt")
                        .HasAnnotation("SqlServer:Include", new[] { "ReadingValue", "Unit" });

                    b.ToTable("ReadingHistory");
                });

            // SensorEF maps to table Sensor. It has a required CircuitId, an optional DtmId, an
            // int DtmAddress, and a required SensorName and SensorType. CircuitId and DtmId get
            // conventionally named indexes.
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

            // SystemSnapshotEF maps to table SystemSnapshot. It is keyed by a generated Guid and
            // holds a name, a Timestamp, a Color of up to 32 characters and an nvarchar(max) Icon.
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

            // Each panel subtype from here on takes PanelEF as its base and has no table of its
            // own. It is told apart only by the Discriminator value set in its block. Changing one
            // of these values does not rewrite rows already stored with the old one.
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

                    // ExternalId is declared only on this subtype, but it lives in the shared
                    // Panel table. The column is therefore nullable and stays null for rows of the
                    // other panel types.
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

            // Each circuit must have a Controller, and the controller's Circuits collection is the
            // inverse side. Restrict makes the database refuse to delete a controller that still
            // has circuits, instead of cascading the delete.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.CircuitEF", b =>
                {
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", "Controller")
                        .WithMany("Circuits")
                        .HasForeignKey("ControllerId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    // LimiterDevice is a second, optional link to ControllerEF with no inverse
                    // collection. One controller can therefore be the Controller of some circuits
                    // and the LimiterDevice of others.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", "LimiterDevice")
                        .WithMany()
                        .HasForeignKey("LimiterDeviceId");

                    // ProcessTag is optional, and no OnDelete is given, so EF's default behaviour
                    // for an optional relationship applies.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ProcessTagEF", "ProcessTag")
                        .WithMany()
                        .HasForeignKey("ProcessTagId");
                });

            // Each controller must have a NetworkDevice, and Restrict blocks deleting a network
            // device that controllers still reference. Panel is optional, and the panel's
            // Controllers collection is the inverse.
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

            // A network device may have a Location. The link has no inverse collection on
            // LocationEF.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NetworkDeviceEF", b =>
                {
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.LocationEF", "Location")
                        .WithMany()
                        .HasForeignKey("LocationId");
                });

            // This optional NetworkDevice link is declared on the base type, so every panel
            // subtype in the shared Panel table has it.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF", b =>
                {
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NetworkDeviceEF", "NetworkDevice")
                        .WithMany()
                        .HasForeignKey("NetworkDeviceId");
                });

            // Each sensor must belong to a Circuit, which lists it in Sensors. Restrict stops a
            // circuit with sensors from being deleted. Dtm is optional, and DTMEF's RTDs
            // collection is its inverse.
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
        }
    }
}
