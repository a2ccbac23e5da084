/*
 * Replaces the SQL Server AFTER INSERT trigger on the DeviceSetting table. Under the new trigger,
 * inserting an open-ended setting closes the older open setting for the same device, setting type
 * and device index, whoever created the new row. Up drops the current trigger, creates the new
 * body and then enables it. Down runs the same three steps with the previous body, which closes
 * the older row only for one fixed CreatedBy value and otherwise rolls the insert back with an
 * error. BuildTargetModel records the entity model the database matches after this migration,
 * including the tables EF must treat as having triggers.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Galvinia.TraceNetCloud.Data.EntityFramework;

#nullable disable

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Migrations
{
    /// <summary>
    /// The DbContext attribute binds this migration to EFContext. The Migration attribute's
    /// identifier sets where it runs among the other migrations, because EF applies migrations in
    /// identifier order and records the identifier in its history table once this one has run.
    /// </summary>
    [DbContext(typeof(EFContext))]
    [Migration("20240828213301_UpdateDeviceSettingTrigger_ToDeprecateOlderEntries")]
    public class UpdateDeviceSettingTrigger_ToDeprecateOlderEntries : Migration
    {
        /// <summary>
        /// Both Up and Down run this first, because a CREATE TRIGGER for a name that already exists
        /// fails. The DROP has no existence check, so it only succeeds when the trigger is present;
        /// if it is missing, this statement fails and the migration stops before the new body is
        /// created. The GO line ends the batch, so the CREATE TRIGGER that follows starts a batch
        /// of its own, as T-SQL requires.
        /// </summary>
        private const string SqlRemoveTrigger = @"
DROP TRIGGER [dbo].[CheckDeviceSettingUniqueCondition]
GO";
        /// <summary>
        /// New trigger body used by Up. It copies the inserted row's columns into variables and
        /// returns early when the new row already has an EndDate, since a closed row supersedes
        /// nothing. Otherwise it finds another open row (EndDate NULL) with the same DeviceId,
        /// SettingType and DeviceIndex and closes it unconditionally. Example: row 10 is open for
        /// device D, type T, index 0, and row 11 is inserted for D, T, 0 with StartDate S by user
        /// U. Row 10 then gets EndDate S, LastUpdatedBy U and LastUpdatedDate S, and row 11 becomes
        /// the only open one.
        /// </summary>
        private const string SqlUpdateTrigger = @"
CREATE TRIGGER [dbo].[CheckDeviceSettingUniqueCondition] ON [dbo].[DeviceSetting]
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
GO";
        /// <summary>
        /// Previous trigger body, restored by Down. It matches the Up body up to the point where an
        /// older open row is found. It then closes that row only when the new row's CreatedBy
        /// equals the single literal it compares against. For any other creator it executes
        /// ROLLBACK TRANSACTION, which undoes the insert and the caller's whole transaction.
        /// RAISERROR with severity 16 then sends the reload message back, so the client receives an
        /// error. When no older open row exists, every creator's insert succeeds under both bodies.
        /// </summary>
        private const string SqlRevertTrigger = @"
CREATE TRIGGER [dbo].[CheckDeviceSettingUniqueCondition] ON [dbo].[DeviceSetting]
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
	IF(@CreatedBy = 'Dalrevik')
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

	ELSE
	BEGIN
		ROLLBACK TRANSACTION
		RAISERROR('The setting was changed by another. Please reload and try again.', 16, 1);
	END
END;
GO";

        /// <summary>
        /// Runs last in both directions, after the trigger has been recreated, so the
        /// CheckDeviceSettingUniqueCondition trigger on DeviceSetting finishes in the enabled
        /// state. Each statement is passed as its own Sql call, so it ends in its own GO batch.
        /// </summary>
        private const string SqlEnableTrigger = @"
ALTER TABLE [dbo].[DeviceSetting] ENABLE TRIGGER [CheckDeviceSettingUniqueCondition]
GO";

        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Order matters: the old trigger must be dropped before a trigger of the same name can
            // be created, and enabling needs the trigger to exist. Swapping any of these three
            // calls makes a statement fail.
            migrationBuilder.Sql(SqlRemoveTrigger);
            // Installs the body that always closes the earlier open row instead of rejecting
            // inserts from other creators.
            migrationBuilder.Sql(SqlUpdateTrigger);
            // Enables the trigger that the previous step created.
            migrationBuilder.Sql(SqlEnableTrigger);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down drops the trigger Up created, which carries the same name, so that the earlier
            // body can be created in its place.
            migrationBuilder.Sql(SqlRemoveTrigger);
            // Restores the creator check and the rollback-with-error path of the previous body.
            migrationBuilder.Sql(SqlRevertTrigger);
            // Leaves the restored trigger enabled, mirroring the last step of Up.
            migrationBuilder.Sql(SqlEnableTrigger);
        }

        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // Start of the model snapshot EF compares against when it scaffolds the next
            // migration; it describes the model and does not change the database. The
            // 128-character maximum identifier length matches SQL Server's limit on object names.
            modelBuilder
                .HasAnnotation("ProductVersion", "8.0.4")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // Integer keys marked as identity default to seed 1 and increment 1. The per-entity
            // UseIdentityColumn calls below repeat the same values for each key column.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder, 1L, 1);

            // Alarm table. It has a bigint identity key and separate named indexes on state, type
            // and external id for filtering on any one of them.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.AlarmEF", b =>
            {
                b.Property<long>("AlarmId")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("bigint");

                // Marks AlarmId as a SQL Server identity column starting at 1 and stepping by 1,
                // so the database, not the application, assigns the value on insert.
                SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("AlarmId"), 1L, 1);

                b.Property<string>("AlarmState")
                    .HasColumnType("nvarchar(48)");

                b.Property<string>("AlarmType")
                    .HasColumnType("nvarchar(48)");

                b.Property<string>("CreatedBy")
                    .HasColumnType("nvarchar(16)");

                b.Property<DateTimeOffset>("CreatedDate")
                    .HasColumnType("datetimeoffset");

                b.Property<byte>("DeviceIndex")
                    .HasColumnType("tinyint");

                b.Property<DateTimeOffset>("EventDate")
                    .HasColumnType("datetimeoffset");

                b.Property<string>("ExternalId")
                    .HasColumnType("nvarchar(16)");

                // AlarmId is the primary key; the three indexes that follow are non-unique, so
                // duplicate states, types and external ids are allowed.
                b.HasKey("AlarmId");

                b.HasIndex("AlarmState")
                    .HasDatabaseName("IX_Alarm_AlarmState");

                b.HasIndex("AlarmType")
                    .HasDatabaseName("IX_Alarm_AlarmType");

                b.HasIndex("ExternalId")
                    .HasDatabaseName("IX_Alarm_ExternalId");

                // A null schema means the table goes in the database's default schema rather than
                // one named here.
                b.ToTable("Alarm", (string)null);
            });

            // Circuit table. It uses a Guid key, belongs to a controller through ControllerId, and
            // optionally references a limiter controller and a process tag; those relationships
            // are configured further down.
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

                // Required discriminator column capped at 8 characters. It holds the type name EF
                // uses to choose the CLR type when it reads a row, and the value "Circuit" set
                // below fits within that cap.
                b.Property<string>("Discriminator")
                    .IsRequired()
                    .HasMaxLength(8)
                    .HasColumnType("nvarchar(8)");

                b.Property<bool>("IsAvailable")
                    .HasColumnType("bit");

                // LastUpdatedBy here is nvarchar(max), while most other tables cap it at 16
                // characters, so the same audit value may have different limits per table.
                b.Property<string>("LastUpdatedBy")
                    .HasColumnType("nvarchar(max)");

                b.Property<DateTimeOffset?>("LastUpdatedDate")
                    .HasColumnType("datetimeoffset");

                // Nullable foreign key to a controller row, so a circuit need not have a limiter
                // device.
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

                b.HasIndex("LimiterDeviceId");

                b.HasIndex("ProcessTagId");

                // HasTrigger does not create the trigger. It tells EF that the Circuit table has a
                // trigger with this name, so EF shapes its insert and update SQL to work with a
                // triggered table.
                b.ToTable("Circuit", null, t =>
                {
                    t.HasTrigger("circuit_alarm_report_onCircuitTableNameUpdate");
                });

                // Marks Circuit as the discriminator value for this entity; rows saved through
                // this type store "Circuit" in the column above.
                b.HasDiscriminator<string>("Discriminator").HasValue("Circuit");

                // Turns off the OUTPUT clause EF otherwise uses to read generated values after
                // saving. SQL Server rejects a plain OUTPUT on a table that has enabled triggers.
                b.HasAnnotation("SqlServer:UseSqlOutputClause", false);
            });

            // Controller table. Each controller must reference a network device and may sit in a
            // panel; circuits point back to it, as configured in the relationship blocks below.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", b =>
            {
                b.Property<Guid>("ControllerId")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("uniqueidentifier");

                b.Property<string>("ControllerSubType")
                    .HasColumnType("nvarchar(32)");

                // ControllerType is the only required text column here, so an insert without it
                // fails the NOT NULL constraint.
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

                // The Guid key is generated on add, and the three named indexes serve lookups by
                // name, network device and panel.
                b.HasKey("ControllerId");

                b.HasIndex("Name")
                    .HasDatabaseName("IX_Controller_Name");

                b.HasIndex("NetworkDeviceId")
                    .HasDatabaseName("IX_Controller_NetworkDeviceId");

                b.HasIndex("PanelId")
                    .HasDatabaseName("IX_Controller_PanelId");

                b.ToTable("Controller", (string)null);
            });

            // DTM table with only a Guid key and no other columns in this model.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.DTMEF", b =>
            {
                b.Property<Guid>("DtmId")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("uniqueidentifier");

                b.HasKey("DtmId");

                b.ToTable("DTM", (string)null);
            });

            // Device table. Rows have their own identity key, and DeviceId is only indexed, not
            // unique, so the same DeviceId can appear on several rows bounded by StartDate and
            // EndDate.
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

                // ExternalId and SerialNumber are required, so inserting a device row without
                // either fails at the database.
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

                // Registers the update trigger on Device so that EF generates trigger-compatible
                // SQL when it saves to this table.
                b.ToTable("Device", null, t =>
                {
                    t.HasTrigger("circuit_alarm_report_onDeviceTableUpdate");
                });

                // Turns off the OUTPUT clause for the same reason as on Circuit: the table carries
                // a trigger.
                b.HasAnnotation("SqlServer:UseSqlOutputClause", false);
            });

            // DeviceSensorMapping links a device id to a required sensor and a sensor index over a
            // StartDate to EndDate span. A null EndDate leaves the mapping open.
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

                // Both DeviceId and SensorId have non-unique indexes, so one device can map
                // several sensors and one sensor can appear in several mappings over time.
                b.HasKey("Id");

                b.HasIndex("DeviceId")
                    .HasDatabaseName("IX_DeviceSensorMapping_DeviceId");

                b.HasIndex("SensorId")
                    .HasDatabaseName("IX_DeviceSensorMapping_SensorId");

                b.ToTable("DeviceSensorMapping", (string)null);
            });

            // DeviceSetting is the table the trigger above guards. Each row is one value of a
            // setting for a DeviceId, SettingType and DeviceIndex, and a null EndDate marks the
            // current row. RequestedValue and CurrentValue are separate columns, so a requested
            // setting and the value in force can differ.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.DeviceSettingEF", b =>
            {
                b.Property<long>("SettingId")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("bigint");

                // SettingId is an identity, so a newly inserted row's id is higher than earlier
                // ids; the trigger tells the new row apart from older open rows by excluding its
                // id.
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

                // EndDate is nullable. The trigger treats NULL as "still current", and when a
                // newer open row arrives it writes the new row's StartDate here.
                b.Property<DateTimeOffset?>("EndDate")
                    .HasColumnType("datetimeoffset");

                // The trigger writes the new row's CreatedBy into the older row's LastUpdatedBy
                // and the new StartDate into its LastUpdatedDate when it closes that row.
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

                // Indexes EndDate, the column the trigger filters on when it looks for rows that
                // are still open.
                b.HasIndex("EndDate")
                    .HasDatabaseName("IX_DeviceSetting_EndDate");

                b.HasIndex("StartDate")
                    .HasDatabaseName("IX_DeviceSetting_StartDate");

                // Declares CheckDeviceSettingUniqueCondition, the trigger this migration drops and
                // recreates, so that EF saves to DeviceSetting in a way that works while the
                // trigger is active.
                b.ToTable("DeviceSetting", null, t =>
                {
                    t.HasTrigger("CheckDeviceSettingUniqueCondition");
                });

                // Disables the OUTPUT clause for DeviceSetting saves, matching the trigger
                // declared above.
                b.HasAnnotation("SqlServer:UseSqlOutputClause", false);
            });

            // DeviceStatus stores timestamped status values keyed by identity; DeviceId is
            // nullable here, so a status row can exist without a device id.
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

            // FirmwareInfo describes firmware files by name, version and two hash strings, with an
            // identity key alongside an indexed FirmwareInfoId Guid.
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

                // Mapped without an explicit null schema argument, which uses the default schema
                // just as the other tables do.
                b.ToTable("FirmwareInfo");
            });

            // FirmwareUpdateProgress tracks one update run per row for a device and firmware id.
            // Progress is a smallint, Status an int code, and UpdateCompletedDate stays null until
            // the run finishes.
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

                // Three named indexes support lookups of runs by device, by firmware and by
                // version string.
                b.HasKey("Id");

                b.HasIndex("DeviceId")
                    .HasDatabaseName("IX_FirmwareUpdateProgress_DeviceId");

                b.HasIndex("FirmwareInfoId")
                    .HasDatabaseName("IX_FirmwareUpdateProgress_FirmwareInfoId");

                b.HasIndex("VersionNumber")
                    .HasDatabaseName("IX_FirmwareUpdateProgress_VersionNumber");

                b.ToTable("FirmwareUpdateProgress");
            });

            // Iso rows hold a device id and paths to a file and its thumbnail as text; the files
            // themselves are not stored in this table.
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

            // LiveAlarm holds the current alarm state per device and device index, with audit
            // columns for changes.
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

                // Two triggers are declared on LiveAlarm, one for inserts and one for updates.
                // Both count toward EF avoiding the OUTPUT clause on this table.
                b.ToTable("LiveAlarm", null, t =>
                {
                    t.HasTrigger("circuit_alarm_report_onInsert");

                    t.HasTrigger("circuit_alarm_report_onUpdate");
                });

                // Required here because the table has triggers.
                b.HasAnnotation("SqlServer:UseSqlOutputClause", false);
            });

            // LiveReading holds recent readings per device and index, with a float value, a unit
            // string and the time the reading occurred.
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

                b.Property<double>("Value")
                    .HasColumnType("float");

                b.HasKey("LiveReadingId");

                b.ToTable("LiveReading", (string)null);
            });

            // LiveSystemAlert uses an int identity key where the SystemAlert history table uses
            // bigint, so its id range is smaller.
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

            // Location has a required name and an optional TerminateDate.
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

                // The unique index on Name makes a second location with the same name fail on
                // insert.
                b.HasIndex("Name")
                    .IsUnique();

                b.ToTable("Location", (string)null);
            });

            // Message stores raw message data as nvarchar(max) along with sender, receiver,
            // subject and sent and received times.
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

            // NetworkDevice is the device that controllers and panels reference. Its LocationId is
            // nullable, so a device can exist without a location.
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

                b.ToTable("NetworkDevice", (string)null);
            });

            // Notes attaches free text to a device id, indexed so that all notes for a device can
            // be looked up together.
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

                b.Property<DateTimeOffset?>("LastUpdatedDate")
                    .HasColumnType("datetimeoffset");

                b.Property<string>("NoteText")
                    .HasColumnType("nvarchar(max)");

                b.HasKey("NoteId");

                b.HasIndex("DeviceId")
                    .HasDatabaseName("IX_Notes_DeviceId");

                b.ToTable("Notes", (string)null);
            });

            // Panel is the root of a table-per-hierarchy family: every panel subtype is stored in
            // this one table and told apart by the Discriminator column.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF", b =>
            {
                b.Property<Guid>("PanelId")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("uniqueidentifier");

                b.Property<string>("CreatedBy")
                    .HasColumnType("nvarchar(16)");

                b.Property<DateTimeOffset>("CreatedDate")
                    .HasColumnType("datetimeoffset");

                // The 21-character cap must hold every subtype value set below; the longest of
                // them, "GenesisPanel485EF", has 17 characters.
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

                // Rows saved as the base type store "Panel" as the discriminator.
                b.HasDiscriminator<string>("Discriminator").HasValue("Panel");

                // Table-per-hierarchy mapping keeps all the subtypes configured below in the Panel
                // table rather than giving each its own table.
                RelationalEntityTypeBuilderExtensions.UseTphMappingStrategy(b);
            });

            // ProcessTag mirrors Location: a required, unique name and an optional TerminateDate.
            // Circuits may reference one.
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

                // Unique index, so a duplicate process tag name is rejected by the database.
                b.HasIndex("Name")
                    .IsUnique();

                b.ToTable("ProcessTag", (string)null);
            });

            // Reading stores readings with text ReadingType and Unit, while ReadingHistory below
            // stores the same kind of data as tinyint codes.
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

            // ReadingHistory uses compact columns: a bigint ExternalId and tinyint ReadingType,
            // DeviceIndex and Unit.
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

                // Composite index ordered ExternalId, ReadingType, DeviceIndex, OccurredAt. It
                // serves queries that fix the first three columns and scan a time range, such as
                // one reading type for one device index of one external id between two times.
                b.HasIndex("ExternalId", "ReadingType", "DeviceIndex", "OccurredAt")
                    .HasDatabaseName("IX_ReadingHistory_ExternalId_ReadingType_DeviceIndex_OccurredAt");

                // Includes ReadingValue and Unit in the leaf of the same index, so such range
                // queries can return value and unit without reading the table rows.
                SqlServerIndexBuilderExtensions.IncludeProperties(b.HasIndex("ExternalId", "ReadingType", "DeviceIndex", "OccurredAt"), new[] { "ReadingValue", "Unit" });

                b.ToTable("ReadingHistory", (string)null);
            });

            // Sensor has a required name and type; DeviceSensorMapping references it with a
            // required foreign key.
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

                b.Property<string>("SensorName")
                    .IsRequired()
                    .HasColumnType("nvarchar(1028)");

                b.Property<string>("SensorType")
                    .IsRequired()
                    .HasColumnType("nvarchar(32)");

                b.HasKey("SensorId");

                b.ToTable("Sensor", (string)null);
            });

            // SystemAlert is the bigint-keyed counterpart of LiveSystemAlert, with the same
            // severity, state, type and associated item columns but no last-updated columns.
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

            // SystemSnapshot has a Guid key, a name, a colour and an icon stored as nvarchar(max),
            // plus a Timestamp separate from CreatedDate.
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

                b.ToTable("SystemSnapshot", (string)null);
            });

            // Each of these subtype blocks adds no table. It names PanelEF as the base and sets
            // the discriminator value EF writes and reads for that subtype.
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

                // This subtype's stored discriminator is "GenesisPanel485EF", so queries for this
                // type match rows holding exactly that string.
                b.HasDiscriminator().HasValue("GenesisPanel485EF");
            });

            // GenesisPanel is the only panel subtype here with a column of its own.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.GenesisPanelEF", b =>
            {
                b.HasBaseType("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF");

                // Under table-per-hierarchy this ExternalId column lives in the Panel table and
                // stays null for rows of other panel subtypes.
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

            // A second Entity call for Circuit adds its relationships to the configuration given
            // earlier; EF merges repeated calls for the same type.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.CircuitEF", b =>
            {
                // Each circuit requires a controller, which exposes the circuits as its Circuits
                // collection. Restrict delete means a controller that still has circuits cannot be
                // deleted until they are removed or moved.
                b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", "Controller")
                    .WithMany("Circuits")
                    .HasForeignKey("ControllerId")
                    .OnDelete(DeleteBehavior.Restrict)
                    .IsRequired();

                // Optional second link to a controller, used as the limiter device. It has no
                // inverse collection, so it does not appear in the controller's Circuits.
                b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", "LimiterDevice")
                    .WithMany()
                    .HasForeignKey("LimiterDeviceId");

                // Optional process tag; many circuits can share one tag, and the tag has no
                // collection back to them.
                b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ProcessTagEF", "ProcessTag")
                    .WithMany()
                    .HasForeignKey("ProcessTagId");

                b.Navigation("Controller");

                b.Navigation("LimiterDevice");

                b.Navigation("ProcessTag");
            });

            // Controller relationships: a required network device, and an optional panel that
            // lists its controllers.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", b =>
            {
                // Restrict delete: a network device still referenced by a controller cannot be
                // deleted.
                b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NetworkDeviceEF", "NetworkDevice")
                    .WithMany()
                    .HasForeignKey("NetworkDeviceId")
                    .OnDelete(DeleteBehavior.Restrict)
                    .IsRequired();

                // Nullable PanelId with no delete behaviour given, so EF's default for optional
                // relationships applies.
                b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF", "Panel")
                    .WithMany("Controllers")
                    .HasForeignKey("PanelId");

                b.Navigation("NetworkDevice");

                b.Navigation("Panel");
            });

            // Each mapping must reference an existing sensor, and Restrict keeps a sensor in use
            // from being deleted.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.DeviceSensorMappingEF", b =>
            {
                b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.SensorEF", "Sensor")
                    .WithMany()
                    .HasForeignKey("SensorId")
                    .OnDelete(DeleteBehavior.Restrict)
                    .IsRequired();

                b.Navigation("Sensor");
            });

            // Optional location for a network device, with no collection of devices on the
            // location side.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NetworkDeviceEF", b =>
            {
                b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.LocationEF", "Location")
                    .WithMany()
                    .HasForeignKey("LocationId");

                b.Navigation("Location");
            });

            // Each panel may reference a network device through its nullable NetworkDeviceId; the
            // reference is set on the base type, so every panel subtype has it.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF", b =>
            {
                b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NetworkDeviceEF", "NetworkDevice")
                    .WithMany()
                    .HasForeignKey("NetworkDeviceId");

                b.Navigation("NetworkDevice");
            });

            // Registers Circuits, the inverse collection of the Circuit-to-Controller relationship
            // above, as a navigation on ControllerEF.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", b =>
            {
                b.Navigation("Circuits");
            });

            // Registers Controllers, the inverse collection of the Controller-to-Panel
            // relationship, as a navigation on PanelEF.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF", b =>
            {
                b.Navigation("Controllers");
            });
#pragma warning restore 612, 618
        }
    }
}
