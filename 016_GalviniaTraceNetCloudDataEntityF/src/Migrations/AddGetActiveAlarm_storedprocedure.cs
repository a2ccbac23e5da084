/*
 * Installs a SQL Server stored procedure, procGetActiveAlarms, that lists every circuit whose
 * current alarm is not in the 'Normal' state, together with its panel, its newest note, its newest
 * temperature reading and its newest unterminated alarm report. It also records EF Core's snapshot
 * of the entity model as of this migration. Up first runs Down's conditional drop and then creates
 * the procedure, so applying it works whether or not the procedure already exists. Both SQL
 * strings end in GO, which EF Core's SQL Server migration generator splits into separate batches.
 * BuildTargetModel only builds metadata and sends no SQL.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Galvinia.TraceNetCloud.Data.EntityFramework;

#nullable disable

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Migrations
{
    /// <summary>
    /// EF Core finds this migration through its two attributes. DbContext binds it to EFContext's
    /// migration chain, and the Migration id is the value written to the history table once Up has
    /// run. EF sorts migrations by id, so the leading digits place this one after the earlier ones.
    /// Renaming the id makes EF treat it as a new, unapplied migration.
    /// </summary>
    [DbContext(typeof(EFContext))]
    [Migration("20240731220742_AddGetActiveAlarm_storedprocedure")]
    public class AddGetActiveAlarm_storedprocedure : Migration
    {
        /// <summary>
        /// Drops the procedure only when sys.objects lists one by that name, so running this
        /// against a database without the procedure does nothing instead of raising an error. Type
        /// P is a T-SQL procedure and PC a CLR one, so either kind is removed. GO is not a T-SQL
        /// statement. EF Core's SQL Server migrations split Sql operations on GO lines into
        /// separate batches.
        /// </summary>
        private const string SqlDropProc = @"
IF EXISTS (SELECT 1 FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[procGetActiveAlarms]') AND type IN (N'P', N'PC'))
BEGIN
    DROP PROCEDURE [dbo].[procGetActiveAlarms];
END
GO";

        /// <summary>
        /// CREATE PROCEDURE must be the only statement in its batch, and that holds here because it
        /// is sent apart from the drop. The body runs two SELECTs, so callers receive two result
        /// sets in order: first distinct location and panel pairs from vwCircuitDetails, then the
        /// alarm rows. In both sets, PanelId falls back to ControllerId and PanelName falls back to
        /// the controller name when a circuit has no panel. The semicolon that ends the first
        /// SELECT is required, because a WITH clause must follow a terminated statement.
        /// </summary>
        private const string SqlCreateProc = @"
-- =============================================
-- Author:		Alex Miller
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
        /// Runs the drop before the create so that Up succeeds both on a database that already has
        /// the procedure and on one that does not. Swapping the two calls would fail with an
        /// object-exists error whenever the procedure is present.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Because CREATE OR ALTER PROCEDURE doesn't exist until SqlServer 2016, don't want to modify the initial migration for backward compatibility
            Down(migrationBuilder);
            // The second result set starts from every circuit in vwCircuitDetails and left-joins
            // its current alarms, its newest note and its newest temperature reading at device
            // index 0. In each case "newest" means the row that ROW_NUMBER numbers 1 after
            // ordering by LastUpdatedDate descending. OUTER APPLY takes the highest-Id
            // unterminated CircuitAlarmReport that matches on circuit, device index and alarm
            // type, and leaves its columns NULL if there is none. The final filter also drops
            // circuits with no current alarm, because a NULL AlarmState never satisfies <>
            // 'Normal'.
            migrationBuilder.Sql(SqlCreateProc, suppressTransaction: false);
        }

        /// <summary>
        /// Also serves as the first step of Up, so any edit here changes Up as well. It must still
        /// succeed when the procedure is absent, which the IF EXISTS guard in SqlDropProc provides.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // With suppressTransaction false, the drop runs inside the migration's transaction, so
            // during Up a failing create also rolls back the drop. After Down, the procedure is
            // absent, whatever definition existed before Up ran.
            migrationBuilder.Sql(SqlDropProc, suppressTransaction: false);
        }

        /// <summary>
        /// Describes the entity model as it stood when this migration was generated. EF Core
        /// tooling reads this description instead of the live entity classes, for example when it
        /// compares models for the next migration or removes this one. Editing it changes no
        /// database, but it does change what later generated migrations contain.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // ProductVersion records the EF Core release that produced this snapshot. 128 is SQL
            // Server's limit on identifier length, which EF applies when it shortens generated
            // names such as index and constraint names.
            modelBuilder
                .HasAnnotation("ProductVersion", "8.0.4")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // Sets the model-wide default for identity columns to seed 1 and increment 1. The
            // per-property UseIdentityColumn calls below repeat these values, so the first row
            // inserted into each such table gets key 1, the next gets 2, and so on.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder, 1L, 1);

            // Alarm has a bigint identity key and no foreign keys in this model. Passing a null
            // schema to ToTable keeps the table in the model's default schema, as every other
            // ToTable call here does.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.AlarmEF", b =>
                {
                    b.Property<long>("AlarmId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("AlarmId"), 1L, 1);

                    // String columns declared with nvarchar(n) and without IsRequired map to
                    // nullable columns. A value longer than the declared length, such as 49
                    // characters into nvarchar(48), makes SQL Server reject the insert or update.
                    b.Property<string>("AlarmState")
                        .HasColumnType("nvarchar(48)");

                    b.Property<string>("AlarmType")
                        .HasColumnType("nvarchar(48)");

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    // tinyint holds 0 to 255, the same range as a C# byte. The DeviceIndex columns
                    // of LiveAlarm, LiveReading and DeviceSetting use the same type, and the
                    // procedure reads live temperatures only at index 0.
                    b.Property<byte>("DeviceIndex")
                        .HasColumnType("tinyint");

                    b.Property<DateTimeOffset>("EventDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("ExternalId")
                        .HasColumnType("nvarchar(16)");

                    b.HasKey("AlarmId");

                    // None of these three indexes is unique, so several alarms may share a state,
                    // a type or an ExternalId. The indexes only speed up lookups on those columns.
                    b.HasIndex("AlarmState")
                        .HasDatabaseName("IX_Alarm_AlarmState");

                    b.HasIndex("AlarmType")
                        .HasDatabaseName("IX_Alarm_AlarmType");

                    b.HasIndex("ExternalId")
                        .HasDatabaseName("IX_Alarm_ExternalId");

                    b.ToTable("Alarm", (string)null);
                });

            // Circuit's key is a Guid marked as generated on add. For Guid keys without a database
            // default, EF Core's SQL Server provider creates the value itself before the insert
            // rather than reading it back from the database.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.CircuitEF", b =>
                {
                    b.Property<Guid>("CircuitId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("CircuitName")
                        .HasColumnType("nvarchar(1028)");

                    b.Property<int>("CircuitNumber")
                        .HasColumnType("int");

                    // ControllerId is a non-nullable Guid because the Controller relationship
                    // configured further down is required. Every circuit must therefore point at
                    // an existing controller.
                    b.Property<Guid>("ControllerId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    // Discriminator is required and capped at 8 characters. The only value this
                    // model sets for circuits, 'Circuit', has 7 characters. A longer value for a
                    // derived circuit type would need the column widened.
                    b.Property<string>("Discriminator")
                        .IsRequired()
                        .HasMaxLength(8)
                        .HasColumnType("nvarchar(8)");

                    b.Property<bool>("IsAvailable")
                        .HasColumnType("bit");

                    b.Property<string>("LastUpdatedBy")
                        .HasColumnType("nvarchar(max)");

                    b.Property<DateTimeOffset?>("LastUpdatedDate")
                        .HasColumnType("datetimeoffset");

                    // LimiterDeviceId and ProcessTagId are nullable, which makes both
                    // relationships configured further down optional. A circuit may have neither a
                    // limiter device nor a process tag.
                    b.Property<Guid?>("LimiterDeviceId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid?>("ProcessTagId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("RegistrationStatus")
                        .HasColumnType("nvarchar(16)");

                    b.HasKey("CircuitId");

                    b.HasIndex("CircuitName")
                        .HasDatabaseName("IX_Circuit_Name");

                    b.HasIndex("ControllerId")
                        .HasDatabaseName("IX_Circuit_ControllerId");

                    // These two indexes have no explicit database name, so EF names them by its
                    // own convention. They back the two optional foreign keys.
                    b.HasIndex("LimiterDeviceId");

                    b.HasIndex("ProcessTagId");

                    // HasTrigger only records that the table has this trigger; it does not create,
                    // alter or check it. Declaring it makes EF Core avoid the OUTPUT clause when
                    // saving to this table, because SQL Server refuses OUTPUT without INTO on a
                    // table that has triggers.
                    b.ToTable("Circuit", (string)null, t =>
                        {
                            t.HasTrigger("circuit_alarm_report_onCircuitTableNameUpdate");
                        });

                    b.HasDiscriminator<string>("Discriminator").HasValue("Circuit");

                    // Turns the OUTPUT clause off explicitly for this table, so EF uses statements
                    // without OUTPUT whenever it saves circuit rows.
                    b.HasAnnotation("SqlServer:UseSqlOutputClause", false);
                });

            // Controller has a Guid key and two Guid references. NetworkDeviceId is non-nullable
            // because its relationship is required, while PanelId is nullable, so a controller can
            // exist without a panel.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", b =>
                {
                    b.Property<Guid>("ControllerId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("ControllerSubType")
                        .HasColumnType("nvarchar(32)");

                    // IsRequired makes ControllerType a NOT NULL column, so saving a controller
                    // whose type is null fails at the database.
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
                        .HasDatabaseName("IX_Controller_Name");

                    b.HasIndex("NetworkDeviceId")
                        .HasDatabaseName("IX_Controller_NetworkDeviceId");

                    b.HasIndex("PanelId")
                        .HasDatabaseName("IX_Controller_PanelId");

                    b.ToTable("Controller", (string)null);
                });

            // DTM maps only its Guid key, so its table has a single column and no other entity in
            // this model refers to it.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.DTMEF", b =>
                {
                    b.Property<Guid>("DtmId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.HasKey("DtmId");

                    b.ToTable("DTM", (string)null);
                });

            // Device uses a bigint identity Id as its key and keeps DeviceId as an ordinary
            // column. Because IX_Device_DeviceId is not unique, several rows can carry the same
            // DeviceId, each with its own StartDate and an optional EndDate.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.DeviceEF", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"), 1L, 1);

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

                    // ExternalId and SerialNumber are required, so they become NOT NULL columns of
                    // at most 16 and 8 characters. An 8-character serial fits, and a 9-character
                    // one is rejected.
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
                        .HasDatabaseName("IX_Device_DeviceId");

                    b.HasIndex("ExternalId")
                        .HasDatabaseName("IX_Device_ExternalId");

                    // As with Circuit, the trigger is only declared here, and the OUTPUT clause is
                    // switched off for saves to Device.
                    b.ToTable("Device", (string)null, t =>
                        {
                            t.HasTrigger("circuit_alarm_report_onDeviceTableUpdate");
                        });

                    b.HasAnnotation("SqlServer:UseSqlOutputClause", false);
                });

            // Links a DeviceId to a SensorId at a given SensorIndex over a StartDate and an
            // optional EndDate. Only SensorId is a foreign key in this model, so DeviceId is not
            // checked against any table.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.DeviceSensorMappingEF", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"), 1L, 1);

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<Guid>("DeviceId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<DateTimeOffset?>("EndDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("LastUpdatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset?>("LastUpdatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<Guid>("SensorId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<int>("SensorIndex")
                        .HasColumnType("int");

                    b.Property<DateTimeOffset>("StartDate")
                        .HasColumnType("datetimeoffset");

                    b.HasKey("Id");

                    b.HasIndex("DeviceId")
                        .HasDatabaseName("IX_DeviceSensorMapping_DeviceId");

                    b.HasIndex("SensorId")
                        .HasDatabaseName("IX_DeviceSensorMapping_SensorId");

                    b.ToTable("DeviceSensorMapping", (string)null);
                });

            // Each setting row stores a requested value and a current value as strings of up to
            // 1028 characters, so numeric settings are held as text. The StartDate and EndDate
            // indexes support lookups by validity period.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.DeviceSettingEF", b =>
                {
                    b.Property<long>("SettingId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("SettingId"), 1L, 1);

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
                        .HasDatabaseName("IX_DeviceSetting_DeviceId");

                    b.HasIndex("EndDate")
                        .HasDatabaseName("IX_DeviceSetting_EndDate");

                    b.HasIndex("StartDate")
                        .HasDatabaseName("IX_DeviceSetting_StartDate");

                    b.ToTable("DeviceSetting", (string)null, t =>
                        {
                            // CheckDeviceSettingUniqueCondition is declared like the other
                            // triggers. EF knows it exists, but the database alone defines what it
                            // does.
                            t.HasTrigger("CheckDeviceSettingUniqueCondition");
                        });

                    b.HasAnnotation("SqlServer:UseSqlOutputClause", false);
                });

            // DeviceStatus rows carry a nullable DeviceId, an ExternalId, a StatusType and a
            // string Value. There is no index besides the key, so lookups by device or by status
            // type scan the table.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.DeviceStatusEF", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"), 1L, 1);

                    b.Property<Guid?>("DeviceId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("ExternalId")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("StatusDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("StatusType")
                        .HasColumnType("nvarchar(48)");

                    b.Property<string>("Value")
                        .HasColumnType("nvarchar(48)");

                    b.HasKey("Id");

                    b.ToTable("DeviceStatus", (string)null);
                });

            // FirmwareInfo keeps a bigint identity key alongside an indexed Guid FirmwareInfoId.
            // The hash columns are nvarchar(48), wide enough for a hex MD5 digest (32 characters)
            // or SHA-1 digest (40 characters).
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.FirmwareInfoEF", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"), 1L, 1);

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
                        .HasDatabaseName("IX_FirmwareInfo_FileName");

                    b.HasIndex("FirmwareInfoId")
                        .HasDatabaseName("IX_FirmwareInfo_FirmwareInfoId");

                    b.ToTable("FirmwareInfo");
                });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.FirmwareUpdateProgressEF", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"), 1L, 1);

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

                    // smallint matches a C# short and ranges from -32768 to 32767.
                    // UpdateCompletedDate is nullable while UpdateStartedDate is not, so a row can
                    // have a start date without a completion date.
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
                        .HasDatabaseName("IX_FirmwareUpdateProgress_DeviceId");

                    b.HasIndex("FirmwareInfoId")
                        .HasDatabaseName("IX_FirmwareUpdateProgress_FirmwareInfoId");

                    b.HasIndex("VersionNumber")
                        .HasDatabaseName("IX_FirmwareUpdateProgress_VersionNumber");

                    b.ToTable("FirmwareUpdateProgress");
                });

            // Each Iso row ties a DeviceId, which is indexed but is not a foreign key, to a name,
            // a file path and a thumbnail path of up to 1028 characters each.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.IsoEF", b =>
                {
                    b.Property<long>("IsoId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("IsoId"), 1L, 1);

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
                        .HasDatabaseName("IX_Iso_DeviceId");

                    b.ToTable("Iso", (string)null);
                });

            // LiveAlarm declares two triggers. EF does not know their bodies, only that it must
            // avoid the OUTPUT clause when saving here, which the annotation below also states.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.LiveAlarmEF", b =>
                {
                    b.Property<long>("LiveAlarmId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("LiveAlarmId"), 1L, 1);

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

                    b.ToTable("LiveAlarm", (string)null, t =>
                        {
                            t.HasTrigger("circuit_alarm_report_onInsert");
                            t.HasTrigger("circuit_alarm_report_onUpdate");
                        });

                    b.HasAnnotation("SqlServer:UseSqlOutputClause", false);
                });

            // The stored procedure reads this table. It keeps rows with ReadingType 'Temperature'
            // and DeviceIndex 0 and takes the newest one per DeviceId by LastUpdatedDate. Because
            // that column is nullable and NULL sorts last in descending order, a never-updated
            // reading is picked only when no reading for that device has a date. OccurredAt plays
            // no part in that choice.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.LiveReadingEF", b =>
                {
                    b.Property<long>("LiveReadingId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("LiveReadingId"), 1L, 1);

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

                    // float in SQL Server is an 8-byte double, matching the C# double, so Value
                    // round-trips without losing precision.
                    b.Property<double>("Value")
                        .HasColumnType("float");

                    b.HasKey("LiveReadingId");

                    b.ToTable("LiveReading", (string)null);
                });

            // This is the only int identity key in this model. It runs up to 2,147,483,647, while
            // the bigint keys elsewhere run up to 9,223,372,036,854,775,807.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.LiveSystemAlertEF", b =>
                {
                    b.Property<int>("LiveSystemAlertId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("LiveSystemAlertId"), 1L, 1);

                    b.Property<string>("AssociatedItem")
                        .HasColumnType("nvarchar(1024)");

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("LastUpdatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset?>("LastUpdatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<DateTimeOffset>("OccurredAt")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("SystemAlertSeverity")
                        .HasColumnType("nvarchar(48)");

                    b.Property<string>("SystemAlertState")
                        .HasColumnType("nvarchar(48)");

                    b.Property<string>("SystemAlertType")
                        .HasColumnType("nvarchar(48)");

                    b.HasKey("LiveSystemAlertId");

                    b.ToTable("LiveSystemAlert", (string)null);
                });

            // Location's Name is required and has a unique index, so two locations cannot share a
            // name, and inserting a duplicate fails with a unique-key violation. TerminateDate is
            // nullable, so a location without one carries NULL.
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

                    b.ToTable("Location", (string)null);
                });

            // Message stores sent and received timestamps and parties, plus a Data body. Data is
            // nvarchar(max), so its length is bounded only by SQL Server's large-value limit
            // rather than a declared size.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.MessageEF", b =>
                {
                    b.Property<long>("MessageId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("MessageId"), 1L, 1);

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

                    b.ToTable("Message", (string)null);
                });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NetworkDeviceEF", b =>
                {
                    b.Property<Guid>("NetworkDeviceId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    // DeviceType is required, while LocationId is nullable. This makes the
                    // Location relationship configured further down optional, so a network device
                    // may belong to no location.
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

                    b.ToTable("NetworkDevice", (string)null);
                });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NotesEF", b =>
                {
                    b.Property<long>("NoteId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("NoteId"), 1L, 1);

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<Guid>("DeviceId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("LastUpdatedBy")
                        .HasColumnType("nvarchar(16)");

                    // The procedure picks each device's note with the greatest LastUpdatedDate.
                    // For example, if one note was only created, leaving LastUpdatedDate NULL, and
                    // another was later edited, the edited note is chosen regardless of
                    // CreatedDate, because NULL sorts last in descending order.
                    b.Property<DateTimeOffset?>("LastUpdatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("NoteText")
                        .HasColumnType("nvarchar(max)");

                    b.HasKey("NoteId");

                    b.HasIndex("DeviceId")
                        .HasDatabaseName("IX_Notes_DeviceId");

                    b.ToTable("Notes", (string)null);
                });

            // Panel is the root of a table-per-hierarchy mapping. The base type and every derived
            // panel type below share the Panel table, and the Discriminator column tells their
            // rows apart.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF", b =>
                {
                    b.Property<Guid>("PanelId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    // Discriminator is capped at 21 characters. The longest value set in this
                    // model has 17, so any new derived type needs a value of 21 characters or
                    // fewer.
                    b.Property<string>("Discriminator")
                        .IsRequired()
                        .HasMaxLength(21)
                        .HasColumnType("nvarchar(21)");

                    b.Property<string>("Name")
                        .HasColumnType("nvarchar(1028)");

                    b.Property<Guid?>("NetworkDeviceId")
                        .HasColumnType("uniqueidentifier");

                    b.HasKey("PanelId");

                    b.HasIndex("NetworkDeviceId");

                    b.ToTable("Panel", (string)null);

                    b.HasDiscriminator<string>("Discriminator").HasValue("Panel");

                    // Names the mapping strategy explicitly. Derived types registered below with
                    // HasBaseType are stored in this same table.
                    b.UseTphMappingStrategy();
                });

            // ProcessTag has the same shape as Location: a required Name with a unique index and a
            // nullable TerminateDate. Duplicate tag names are rejected by the database.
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

                    b.ToTable("ProcessTag", (string)null);
                });

            // Reading stores ReadingType and Unit as strings and Value as a double. It has no
            // index beyond its key.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ReadingEF", b =>
                {
                    b.Property<long>("ReadingId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("ReadingId"), 1L, 1);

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

                    b.ToTable("Reading", (string)null);
                });

            // ReadingHistory holds reading data in narrower types. ExternalId is a bigint, and
            // ReadingType and Unit are tinyint values in the 0 to 255 range rather than strings.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ReadingHistoryEF", b =>
                {
                    b.Property<long>("ReadingId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("ReadingId"), 1L, 1);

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

                    // The composite index orders rows by ExternalId, then ReadingType, then
                    // DeviceIndex, then OccurredAt. A query that fixes the first three and ranges
                    // over OccurredAt therefore reads one contiguous slice, but a query on
                    // OccurredAt alone cannot seek on this index.
                    b.HasIndex("ExternalId", "ReadingType", "DeviceIndex", "OccurredAt")
                        .HasDatabaseName("IX_ReadingHistory_ExternalId_ReadingType_DeviceIndex_OccurredAt");

                    // Calling HasIndex with the same four properties returns the index already
                    // defined above, so this adds ReadingValue and Unit to it as INCLUDE columns
                    // instead of creating a second index. Queries that need only those values can
                    // then be answered from the index without reading the table row.
                    SqlServerIndexBuilderExtensions.IncludeProperties(b.HasIndex("ExternalId", "ReadingType", "DeviceIndex", "OccurredAt"), new[] { "ReadingValue", "Unit" });

                    b.ToTable("ReadingHistory", (string)null);
                });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.SensorEF", b =>
                {
                    b.Property<Guid>("SensorId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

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

                    b.Property<string>("RegistrationStatus")
                        .HasColumnType("nvarchar(32)");

                    // SensorName and SensorType are required, so both are NOT NULL columns.
                    // RegistrationStatus and LastUpdatedBy may be null.
                    b.Property<string>("SensorName")
                        .IsRequired()
                        .HasColumnType("nvarchar(1028)");

                    b.Property<string>("SensorType")
                        .IsRequired()
                        .HasColumnType("nvarchar(32)");

                    b.HasKey("SensorId");

                    b.ToTable("Sensor", (string)null);
                });

            // SystemAlert has the same alert columns as LiveSystemAlert but has no last-updated
            // pair and uses a bigint key.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.SystemAlertEF", b =>
                {
                    b.Property<long>("SystemAlertId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("SystemAlertId"), 1L, 1);

                    b.Property<string>("AssociatedItem")
                        .HasColumnType("nvarchar(1024)");

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<DateTimeOffset>("OccurredAt")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("SystemAlertSeverity")
                        .HasColumnType("nvarchar(48)");

                    b.Property<string>("SystemAlertState")
                        .HasColumnType("nvarchar(48)");

                    b.Property<string>("SystemAlertType")
                        .HasColumnType("nvarchar(48)");

                    b.HasKey("SystemAlertId");

                    b.ToTable("SystemAlert", (string)null);
                });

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

                    // Icon is nvarchar(max), so its size is not bounded by a declared length.
                    // Color is limited to 32 characters.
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

                    b.ToTable("SystemSnapshot", (string)null);
                });

            // Each derived panel type here adds no columns and is identified only by the string
            // written to Discriminator. Existing rows carry these strings, so changing one leaves
            // stored rows with a value EF no longer maps to that type.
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

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.GenesisPanel485EF", b =>
                {
                    b.HasBaseType("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF");

                    // This value keeps its trailing EF as it stands. Stored rows and any query on
                    // Discriminator must match it exactly.
                    b.HasDiscriminator().HasValue("GenesisPanel485EF");
                });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.GenesisPanelEF", b =>
                {
                    b.HasBaseType("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF");

                    // ExternalId belongs only to this subtype. In a shared table-per-hierarchy
                    // table such a column is nullable, and rows of other panel types leave it
                    // NULL.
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

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.RtdPodEF", b =>
                {
                    b.HasBaseType("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF");

                    b.HasDiscriminator().HasValue("RtdPod");
                });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.SteamPanelEF", b =>
                {
                    b.HasBaseType("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF");

                    b.HasDiscriminator().HasValue("SteamPanel");
                });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.CircuitEF", b =>
                {
                    // Controller is required with Restrict delete, so the database refuses to
                    // delete a controller that still has circuits. WithMany("Circuits") makes this
                    // the inverse of Controller.Circuits.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", "Controller")
                        .WithMany("Circuits")
                        .HasForeignKey("ControllerId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    // LimiterDevice is a second, optional reference from Circuit into the
                    // Controller table, with no inverse collection. Optional relationships default
                    // to ClientSetNull, so the database takes no action on delete, and EF clears
                    // LimiterDeviceId only on circuits it is tracking.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", "LimiterDevice")
                        .WithMany()
                        .HasForeignKey("LimiterDeviceId");

                    // ProcessTag is optional and has no inverse navigation, so a process tag does
                    // not list its circuits.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ProcessTagEF", "ProcessTag")
                        .WithMany()
                        .HasForeignKey("ProcessTagId");

                    b.Navigation("Controller");

                    b.Navigation("LimiterDevice");

                    b.Navigation("ProcessTag");
                });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", b =>
                {
                    // NetworkDevice is required with Restrict delete, so a network device that
                    // still has controllers cannot be deleted.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NetworkDeviceEF", "NetworkDevice")
                        .WithMany()
                        .HasForeignKey("NetworkDeviceId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    // Panel is optional and pairs with Panel.Controllers. A controller with a null
                    // PanelId belongs to no panel, which is the case the procedure's ISNULL
                    // fallbacks report under the controller's own id and name.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF", "Panel")
                        .WithMany("Controllers")
                        .HasForeignKey("PanelId");

                    b.Navigation("NetworkDevice");

                    b.Navigation("Panel");
                });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.DeviceSensorMappingEF", b =>
                {
                    // Sensor is required with Restrict delete, so a sensor referenced by any
                    // mapping row cannot be deleted until those rows are removed.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.SensorEF", "Sensor")
                        .WithMany()
                        .HasForeignKey("SensorId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.Navigation("Sensor");
                });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NetworkDeviceEF", b =>
                {
                    // Location is optional. A network device with a null LocationId is not tied to
                    // any location.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.LocationEF", "Location")
                        .WithMany()
                        .HasForeignKey("LocationId");

                    b.Navigation("Location");
                });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF", b =>
                {
                    // A panel's NetworkDevice is optional, so a panel row can exist without a
                    // network device.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NetworkDeviceEF", "NetworkDevice")
                        .WithMany()
                        .HasForeignKey("NetworkDeviceId");

                    b.Navigation("NetworkDevice");
                });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", b =>
                {
                    // Collection navigations get their own blocks after all relationships are
                    // configured. Circuits here is the inverse side named by WithMany on Circuit's
                    // Controller reference.
                    b.Navigation("Circuits");
                });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF", b =>
                {
                    // Controllers is the inverse side named by WithMany on Controller's Panel
                    // reference. Every derived panel type inherits it through the shared
                    // hierarchy.
                    b.Navigation("Controllers");
                });
#pragma warning restore 612, 618
        }
    }
}
