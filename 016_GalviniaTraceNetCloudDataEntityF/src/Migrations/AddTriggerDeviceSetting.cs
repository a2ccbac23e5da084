/*
 * Adds a SQL Server trigger that allows at most one open DeviceSetting row (EndDate null) per
 * device and setting type. Down removes the trigger again. Up runs raw SQL only, so no table or
 * column changes, and Down must drop the same trigger name that Up creates. BuildTargetModel
 * describes the full EF mapping as it stands once this migration is applied: each entity's
 * columns, keys and indexes, and then the relationships between entities. Nothing in the model
 * part touches the database; it only records the expected shape.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Galvinia.TraceNetCloud.Data.EntityFramework.Entities;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Migrations
{
    /// <summary>
    /// The DbContext attribute binds this migration to EFContext, so the migrations tooling applies
    /// it only for that context. The Migration attribute's id is what gets written to the
    /// migrations history table. Ids sort by their leading timestamp, which sets the order in which
    /// migrations run.
    /// </summary>
    [DbContext(typeof(EFContext))]
    [Migration("20201006042109_AddTriggerDeviceSetting")]
    public class AddTriggerDeviceSetting : Migration
    {
        /// <summary>
        /// CREATE TRIGGER binds to DeviceSetting, so that table must already exist when Up runs.
        /// The trigger's ROLLBACK undoes the caller's whole transaction. A rejected DeviceSetting
        /// insert therefore also discards every other change saved with it, such as the rest of one
        /// EF SaveChanges call.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Runs once per INSERT statement, after rows are written and inside the inserting
            // transaction. An insert with EndDate set returns at once. For an open row it looks
            // for another open row with the same DeviceId and SettingType; SettingId != is needed
            // since the new row is already in the table and would match itself. Example: row 5 is
            // open for device D, type T; inserting open row 9 with StartDate S finds 5. If
            // CreatedBy equals the literal in the IF, row 5 gets EndDate = S, leaving only 9 open;
            // otherwise the transaction rolls back and a severity 16 error fails the insert.
            migrationBuilder.Sql(@"
CREATE TRIGGER CheckDeviceSettingUniqueCondition ON DeviceSetting
AFTER INSERT
AS
DECLARE @DeviceId uniqueidentifier, @SettingType varchar(50), @StartDate datetimeoffset, @EndDate datetimeoffset, @CreatedBy varchar(50), @SettingId bigint, @InsertedSettingId bigint;
SELECT @InsertedSettingId = SettingId, @DeviceId = DeviceId, @SettingType = SettingType, @StartDate = StartDate, @EndDate = EndDate, @CreatedBy = CreatedBy FROM inserted

IF(@EndDate IS NOT NULL)
RETURN;

SELECT @SettingId = SettingId FROM DeviceSetting WHERE DeviceId = @DeviceId AND SettingType = @SettingType AND EndDate IS NULL AND SettingId != @InsertedSettingId

IF(@SettingId IS NOT NULL)
BEGIN
    IF(@CreatedBy = 'Embryx')
    BEGIN
        UPDATE DeviceSetting SET EndDate = @StartDate, LastUpdatedBy = 'Embryx', LastUpdatedDate = SYSDATETIMEOFFSET() WHERE SettingId = @SettingId
    END

    ELSE
    BEGIN
        ROLLBACK TRANSACTION
        RAISERROR('The setting was changed by another. Please reload and try again.', 16, 1);
    END
END;
");
        }

        /// <summary>
        /// Down only drops the trigger and touches no data. Rows the trigger already end-dated keep
        /// their EndDate, LastUpdatedBy and LastUpdatedDate values after the migration is reverted.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // DROP TRIGGER fails when no trigger of that name exists, so Down only succeeds after
            // Up has run, and this name must stay in step with the CREATE TRIGGER text.
            migrationBuilder.Sql("DROP TRIGGER CheckDeviceSettingUniqueCondition;");
        }

        /// <summary>
        /// Entities are named by full type-name strings rather than CLR types, so this model does
        /// not depend on the entity classes as they are now. Each entity block lists properties,
        /// then the key, then indexes, then the table name.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // Model-wide annotations: the EF product version that produced the model, SQL Server's
            // 128-character limit on identifier names, and identity columns as the default way to
            // generate numeric keys.
            modelBuilder
                .HasAnnotation("ProductVersion", "3.1.4")
                .HasAnnotation("Relational:MaxIdentifierLength", 128)
                .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

            // Alarm has a long identity key and no configured relationship. ExternalId, AlarmState
            // and AlarmType each get a named, non-unique index for lookups.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.AlarmEF", b =>
                {
                    // Identity key: SQL Server assigns the value on insert and EF reads it back.
                    // Entities are added with the default 0, because a non-zero value would be
                    // sent as an explicit identity value.
                    b.Property<long>("AlarmId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    // nvarchar(48) caps the text at 48 characters; SQL Server rejects longer
                    // values on save with a truncation error.
                    b.Property<string>("AlarmState")
                        .HasColumnType("nvarchar(48)");

                    b.Property<string>("AlarmType")
                        .HasColumnType("nvarchar(48)");

                    // CreatedBy is nvarchar(16) in every entity here that has it, so creator names
                    // longer than 16 characters can't be stored. The trigger's literal comparison
                    // runs against this same 16-character column on DeviceSetting.
                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    // Non-nullable datetimeoffset keeps the offset of the value written, not just
                    // a UTC instant.
                    b.Property<System.DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    // tinyint maps to byte, so DeviceIndex ranges from 0 to 255.
                    b.Property<byte>("DeviceIndex")
                        .HasColumnType("tinyint");

                    b.Property<System.DateTimeOffset>("EventDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("ExternalId")
                        .HasColumnType("nvarchar(16)");

                    b.HasKey("AlarmId");

                    // HasName fixes the database index name instead of EF's IX_<table>_<column>
                    // convention; later migrations must refer to it by this name.
                    b.HasIndex("AlarmState")
                        .HasName("IX_Alarm_AlarmState");

                    b.HasIndex("AlarmType")
                        .HasName("IX_Alarm_AlarmType");

                    b.HasIndex("ExternalId")
                        .HasName("IX_Alarm_ExternalId");

                    // ToTable maps the entity to the singular table name rather than to a name
                    // derived from the type.
                    b.ToTable("Alarm");
                });

            // Circuit has a Guid key, a required ControllerId, and two optional links,
            // LimiterDeviceId and ProcessTagId, which are configured in the relationship section.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.CircuitEF", b =>
                {
                    // A Guid key with ValueGeneratedOnAdd but no identity annotation: EF creates
                    // the Guid on the client when an entity is added with an empty Guid, so the
                    // key is known before saving.
                    b.Property<System.Guid>("CircuitId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    // nvarchar(1028) is a fixed bound, not max, so names are limited to 1028
                    // characters.
                    b.Property<string>("CircuitName")
                        .HasColumnType("nvarchar(1028)");

                    b.Property<System.Guid>("ControllerId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<System.DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    // Nullable, so a circuit may have no limiter; the relationship section points
                    // this column at ControllerEF, not at a separate device table.
                    b.Property<System.Guid?>("LimiterDeviceId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<System.Guid?>("ProcessTagId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("RegistrationStatus")
                        .HasColumnType("nvarchar(16)");

                    b.HasKey("CircuitId");

                    // Named non-unique index; two circuits may share a name.
                    b.HasIndex("CircuitName")
                        .HasName("IX_Circuit_Name");

                    b.HasIndex("ControllerId")
                        .HasName("IX_Circuit_ControllerId");

                    // This index has no HasName, so EF names it by convention; it backs the
                    // LimiterDeviceId foreign key.
                    b.HasIndex("LimiterDeviceId");

                    b.HasIndex("ProcessTagId");

                    b.ToTable("Circuit");
                });

            // Controller has a Guid key, a required ControllerType, a required NetworkDeviceId and
            // an optional PanelId; the last two become relationships later in the model.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", b =>
                {
                    b.Property<System.Guid>("ControllerId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("ControllerSubType")
                        .HasColumnType("nvarchar(32)");

                    // IsRequired makes the column NOT NULL, so saving a controller with a null
                    // ControllerType fails in the database.
                    b.Property<string>("ControllerType")
                        .IsRequired()
                        .HasColumnType("nvarchar(32)");

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<System.DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("Name")
                        .HasColumnType("nvarchar(1028)");

                    // A non-nullable Guid. Together with the required relationship below, every
                    // controller must reference an existing NetworkDevice row.
                    b.Property<System.Guid>("NetworkDeviceId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<System.Guid?>("PanelId")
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

            // DTM holds only its Guid key; sensors point at it through the optional DtmId.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.DTMEF", b =>
                {
                    b.Property<System.Guid>("DtmId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.HasKey("DtmId");

                    b.ToTable("DTM");
                });

            // Device has a long identity key Id, with DeviceId stored as a separate Guid column.
            // IX_Device_DeviceId is not unique, so several rows can share one DeviceId, each with
            // its own StartDate and optional EndDate. No relationship is configured.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.DeviceEF", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<System.DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<System.Guid>("DeviceId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("DeviceType")
                        .HasColumnType("nvarchar(32)");

                    b.Property<System.DateTimeOffset?>("EndDate")
                        .HasColumnType("datetimeoffset");

                    // ExternalId and SerialNumber are NOT NULL; SerialNumber is capped at 8
                    // characters.
                    b.Property<string>("ExternalId")
                        .IsRequired()
                        .HasColumnType("nvarchar(16)");

                    b.Property<string>("SerialNumber")
                        .IsRequired()
                        .HasColumnType("nvarchar(8)");

                    b.Property<System.DateTimeOffset>("StartDate")
                        .HasColumnType("datetimeoffset");

                    b.HasKey("Id");

                    b.HasIndex("DeviceId")
                        .HasName("IX_Device_DeviceId");

                    b.HasIndex("ExternalId")
                        .HasName("IX_Device_ExternalId");

                    b.ToTable("Device");
                });

            // DeviceSetting is the table the trigger guards. Each row holds a requested and a
            // current value of one SettingType for one DeviceId, from StartDate until EndDate.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.DeviceSettingEF", b =>
                {
                    // The trigger reads the new row's SettingId from inserted and uses it to
                    // exclude that row from its search for another open row.
                    b.Property<long>("SettingId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<System.DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("CurrentValue")
                        .HasColumnType("nvarchar(1028)");

                    // DeviceId is a plain Guid with no configured relationship; the trigger
                    // matches rows on it together with SettingType.
                    b.Property<System.Guid>("DeviceId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<byte>("DeviceIndex")
                        .HasColumnType("tinyint");

                    // A null EndDate marks the open setting that the trigger keeps unique per
                    // DeviceId and SettingType. When closing an older row, the trigger sets its
                    // EndDate to the new row's StartDate.
                    b.Property<System.DateTimeOffset?>("EndDate")
                        .HasColumnType("datetimeoffset");

                    // LastUpdatedBy and LastUpdatedDate are nullable. The trigger fills them with
                    // its literal and SYSDATETIMEOFFSET() when it ends a row.
                    b.Property<string>("LastUpdatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<System.DateTimeOffset?>("LastUpdatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("RequestedValue")
                        .HasColumnType("nvarchar(1028)");

                    // SettingType is nullable. With ANSI_NULLS on, the trigger's equality test
                    // never matches a null type, so an open row with a null SettingType is never
                    // closed or rejected by it.
                    b.Property<string>("SettingType")
                        .HasColumnType("nvarchar(48)");

                    b.Property<string>("SettingUnit")
                        .HasColumnType("nvarchar(32)");

                    b.Property<System.DateTimeOffset>("StartDate")
                        .HasColumnType("datetimeoffset");

                    b.HasKey("SettingId");

                    // The trigger's lookup filters on DeviceId and EndDate, which both have
                    // indexes here; SettingType has none.
                    b.HasIndex("DeviceId")
                        .HasName("IX_DeviceSetting_DeviceId");

                    b.HasIndex("EndDate")
                        .HasName("IX_DeviceSetting_EndDate");

                    b.HasIndex("StartDate")
                        .HasName("IX_DeviceSetting_StartDate");

                    b.ToTable("DeviceSetting");
                });

            // FirmwareInfo has a long identity key Id plus a separate Guid FirmwareInfoId with a
            // non-unique index. FirmwareUpdateProgress has a column of the same name and type, but
            // no relationship joins the two.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.FirmwareInfoEF", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<System.DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("FileName")
                        .HasColumnType("nvarchar(256)");

                    b.Property<System.Guid>("FirmwareInfoId")
                        .HasColumnType("uniqueidentifier");

                    // Hashes are stored as text up to 48 characters. A hex MD5 digest is 32
                    // characters and a hex SHA-1 digest is 40, so both fit.
                    b.Property<string>("MD5Hash")
                        .HasColumnType("nvarchar(48)");

                    b.Property<string>("SHA1Hash")
                        .HasColumnType("nvarchar(48)");

                    b.Property<string>("Version")
                        .HasColumnType("nvarchar(12)");

                    b.HasKey("Id");

                    b.HasIndex("FileName")
                        .HasName("IX_FirmwareInfo_FileName");

                    b.HasIndex("FirmwareInfoId")
                        .HasName("IX_FirmwareInfo_FirmwareInfoId");

                    b.ToTable("FirmwareInfo");
                });

            // FirmwareUpdateProgress records, per DeviceId and FirmwareInfoId, a progress number,
            // a status, start and completion dates, and the version, each of the three lookup
            // columns indexed by name.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.FirmwareUpdateProgressEF", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<System.DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<System.Guid>("DeviceId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<System.Guid>("FirmwareInfoId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("LastUpdatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<System.DateTimeOffset?>("LastUpdatedDate")
                        .HasColumnType("datetimeoffset");

                    // smallint maps to short (−32768 to 32767). Status is a plain int column.
                    b.Property<short>("Progress")
                        .HasColumnType("smallint");

                    b.Property<int>("Status")
                        .HasColumnType("int");

                    // UpdateCompletedDate is nullable, while UpdateStartedDate is not; an
                    // unfinished update has a start date but no completion date.
                    b.Property<System.DateTimeOffset?>("UpdateCompletedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<System.DateTimeOffset>("UpdateStartedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("VersionNumber")
                        .HasColumnType("nvarchar(12)");

                    b.HasKey("Id");

                    b.HasIndex("DeviceId")
                        .HasName("IX_FirmwareUpdateProgress_DeviceId");

                    b.HasIndex("FirmwareInfoId")
                        .HasName("IX_FirmwareUpdateProgress_FirmwareInfoId");

                    b.HasIndex("VersionNumber")
                        .HasName("IX_FirmwareUpdateProgress_VersionNumber");

                    b.ToTable("FirmwareUpdateProgress");
                });

            // Iso has an identity key and an indexed DeviceId. File path, name and thumbnail path
            // are each limited to 1028 characters.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.IsoEF", b =>
                {
                    b.Property<long>("IsoId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<System.DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<System.Guid>("DeviceId")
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

            // LiveAlarm has the same alarm columns as Alarm, but carries DeviceId instead of
            // ExternalId, adds LastUpdated fields, and has no index besides its key.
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

                    b.Property<System.DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<System.Guid>("DeviceId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<byte>("DeviceIndex")
                        .HasColumnType("tinyint");

                    b.Property<System.DateTimeOffset>("EventDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("LastUpdatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<System.DateTimeOffset?>("LastUpdatedDate")
                        .HasColumnType("datetimeoffset");

                    b.HasKey("LiveAlarmId");

                    b.ToTable("LiveAlarm");
                });

            // LiveReading parallels Reading: it has DeviceId and LastUpdated fields instead of
            // ExternalId, and no secondary index.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.LiveReadingEF", b =>
                {
                    b.Property<long>("LiveReadingId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<System.DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<System.Guid>("DeviceId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<byte>("DeviceIndex")
                        .HasColumnType("tinyint");

                    b.Property<string>("LastUpdatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<System.DateTimeOffset?>("LastUpdatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<System.DateTimeOffset>("OccurredAt")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("ReadingType")
                        .HasColumnType("nvarchar(48)");

                    b.Property<string>("Unit")
                        .HasColumnType("nvarchar(32)");

                    // float maps to double, an 8-byte floating-point value.
                    b.Property<double>("Value")
                        .HasColumnType("float");

                    b.HasKey("LiveReadingId");

                    b.ToTable("LiveReading");
                });

            // Location has a Guid key, a required Name and a nullable TerminateDate.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.LocationEF", b =>
                {
                    b.Property<System.Guid>("LocationId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<System.DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("LastUpdatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<System.DateTimeOffset?>("LastUpdatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasColumnType("nvarchar(1028)");

                    b.Property<System.DateTimeOffset?>("TerminateDate")
                        .HasColumnType("datetimeoffset");

                    b.HasKey("LocationId");

                    // A unique index without HasName: the database rejects a second location with
                    // the same Name, and EF names the index by convention.
                    b.HasIndex("Name")
                        .IsUnique();

                    b.ToTable("Location");
                });

            // Message has an identity key, no relationship and no index besides the key, so
            // lookups by ExternalId or dates scan the table.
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

                    b.Property<System.DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    // nvarchar(max) is unbounded, unlike the fixed-length text columns elsewhere,
                    // so Data can hold large payloads.
                    b.Property<string>("Data")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("ExternalId")
                        .HasColumnType("nvarchar(16)");

                    b.Property<System.DateTimeOffset>("ReceivedAt")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("ReceivedBy")
                        .HasColumnType("nvarchar(32)");

                    b.Property<System.DateTimeOffset>("SentAt")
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

            // NetworkDevice has a Guid key, a required DeviceType, a non-null IsAvailable flag and
            // an optional LocationId link.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NetworkDeviceEF", b =>
                {
                    b.Property<System.Guid>("NetworkDeviceId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<System.DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("DeviceType")
                        .IsRequired()
                        .HasColumnType("nvarchar(32)");

                    // bool maps to a non-nullable bit, so every row stores 0 or 1.
                    b.Property<bool>("IsAvailable")
                        .HasColumnType("bit");

                    b.Property<string>("LastUpdatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<System.DateTimeOffset?>("LastUpdatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<System.Guid?>("LocationId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("Name")
                        .HasColumnType("nvarchar(1028)");

                    b.HasKey("NetworkDeviceId");

                    b.HasIndex("LocationId");

                    b.ToTable("NetworkDevice");
                });

            // Notes has an identity key, an indexed DeviceId, and NoteText as unbounded
            // nvarchar(max).
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NotesEF", b =>
                {
                    b.Property<long>("NoteId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<System.DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<System.Guid>("DeviceId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("LastUpdatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<System.DateTimeOffset?>("LastUpdatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("NoteText")
                        .HasColumnType("nvarchar(max)");

                    b.HasKey("NoteId");

                    b.HasIndex("DeviceId")
                        .HasName("IX_Notes_DeviceId");

                    b.ToTable("Notes");
                });

            // Panel is the root of a table-per-hierarchy mapping. Plain panels and the derived
            // panel entity declared later share the Panel table and are told apart by the
            // Discriminator column.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF", b =>
                {
                    b.Property<System.Guid>("PanelId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<System.DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    // EF writes the entity's discriminator value here on insert and filters on it
                    // when querying. A row with a value that matches no mapped type cannot be
                    // materialized.
                    b.Property<string>("Discriminator")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("Name")
                        .HasColumnType("nvarchar(1028)");

                    b.Property<System.Guid?>("NetworkDeviceId")
                        .HasColumnType("uniqueidentifier");

                    b.HasKey("PanelId");

                    b.HasIndex("NetworkDeviceId");

                    b.ToTable("Panel");

                    // Plain panels store PanelEF as their discriminator; the derived entity sets
                    // its own value.
                    b.HasDiscriminator<string>("Discriminator").HasValue("PanelEF");
                });

            // ProcessTag mirrors Location: a Guid key, a required Name with a unique index, a
            // nullable TerminateDate and LastUpdated fields.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ProcessTagEF", b =>
                {
                    b.Property<System.Guid>("ProcessTagId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<System.DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("LastUpdatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<System.DateTimeOffset?>("LastUpdatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasColumnType("nvarchar(1028)");

                    b.Property<System.DateTimeOffset?>("TerminateDate")
                        .HasColumnType("datetimeoffset");

                    b.HasKey("ProcessTagId");

                    b.HasIndex("Name")
                        .IsUnique();

                    b.ToTable("ProcessTag");
                });

            // Reading has an identity key and an ExternalId index, and no DeviceId column or
            // relationship.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ReadingEF", b =>
                {
                    b.Property<long>("ReadingId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<System.DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<byte>("DeviceIndex")
                        .HasColumnType("tinyint");

                    b.Property<string>("ExternalId")
                        .HasColumnType("nvarchar(16)");

                    b.Property<System.DateTimeOffset>("OccurredAt")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("ReadingType")
                        .HasColumnType("nvarchar(48)");

                    b.Property<string>("Unit")
                        .HasColumnType("nvarchar(32)");

                    b.Property<double>("Value")
                        .HasColumnType("float");

                    b.HasKey("ReadingId");

                    b.HasIndex("ExternalId")
                        .HasName("IX_Reading_ExternalId");

                    b.ToTable("Reading");
                });

            // Sensor has a Guid key, a required CircuitId, an optional DtmId and a required name
            // and type; both links are configured in the relationship section.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.SensorEF", b =>
                {
                    b.Property<System.Guid>("SensorId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.Property<System.Guid>("CircuitId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<System.DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    // A non-nullable int, so 0 is stored when no address is set; the value is
                    // independent of whether DtmId is null.
                    b.Property<int>("DtmAddress")
                        .HasColumnType("int");

                    b.Property<System.Guid?>("DtmId")
                        .HasColumnType("uniqueidentifier");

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

            // HasBaseType places this entity in the Panel table. Its ExternalId becomes an extra
            // nullable column there, left null on plain panel rows.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.GenesisPanelEF", b =>
                {
                    b.HasBaseType("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF");

                    b.Property<string>("ExternalId")
                        .HasColumnType("nvarchar(16)");

                    // Rows of this type store this discriminator value, and queries for the type
                    // filter on it.
                    b.HasDiscriminator().HasValue("GenesisPanelEF");
                });

            // Relationships come after every entity is declared; each HasOne names its target
            // entity by its full type name.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.CircuitEF", b =>
                {
                    // A required relationship with Restrict: deleting a controller that still has
                    // circuits fails instead of cascading, so its circuits must be reassigned or
                    // removed first.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", "Controller")
                        .WithMany("Circuits")
                        .HasForeignKey("ControllerId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    // A second relationship to ControllerEF, with no inverse collection. Being
                    // optional, it uses the default ClientSetNull behaviour. The database takes no
                    // action on delete, and EF nulls LimiterDeviceId only on circuits it is
                    // tracking, so deleting a controller still referenced by untracked circuits
                    // fails.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", "LimiterDevice")
                        .WithMany()
                        .HasForeignKey("LimiterDeviceId");

                    // Optional, with the same default delete behaviour as the limiter link.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ProcessTagEF", "ProcessTag")
                        .WithMany()
                        .HasForeignKey("ProcessTagId");
                });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", b =>
                {
                    // Required with Restrict: a network device that still has controllers can't be
                    // deleted.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NetworkDeviceEF", "NetworkDevice")
                        .WithMany()
                        .HasForeignKey("NetworkDeviceId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    // Optional, with Panel.Controllers as the inverse collection. Because PanelEF
                    // is the hierarchy root, a controller can reference either a plain or a
                    // derived panel row.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF", "Panel")
                        .WithMany("Controllers")
                        .HasForeignKey("PanelId");
                });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NetworkDeviceEF", b =>
                {
                    // Optional link with no inverse collection on LocationEF.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.LocationEF", "Location")
                        .WithMany()
                        .HasForeignKey("LocationId");
                });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF", b =>
                {
                    // The panel's optional network device link is separate from the controller's
                    // required one, so a panel and its controllers may reference different network
                    // devices.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NetworkDeviceEF", "NetworkDevice")
                        .WithMany()
                        .HasForeignKey("NetworkDeviceId");
                });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.SensorEF", b =>
                {
                    // Required with Restrict: a circuit with sensors can't be deleted until its
                    // sensors are moved or removed.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.CircuitEF", "Circuit")
                        .WithMany("Sensors")
                        .HasForeignKey("CircuitId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    // Optional link to DTMEF with no inverse collection; a sensor may exist with
                    // no DTM.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.DTMEF", "Dtm")
                        .WithMany()
                        .HasForeignKey("DtmId");
                });
#pragma warning restore 612, 618
        }
    }
}
