/*
 * Creates the LiveAlarm and LiveReading tables, which hold at most one row per (ExternalId, type)
 * pair, and fills them from the Alarm and Reading history tables. Up first creates both tables and
 * then runs raw T-SQL that, per pair, copies current values from the latest row and creation
 * details from the earliest row. Down drops the two tables and leaves Alarm and Reading untouched,
 * so running Up again rebuilds the same contents. BuildTargetModel describes the entity model as
 * it stands once this migration has run. It changes nothing in the database.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Galvinia.TraceNetCloud.Data.EntityFramework;

#nullable disable

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Migrations;

/// <summary>
/// DbContext binds this migration to EFContext, so the EF tools apply it only for that context. The
/// Migration attribute gives the ID string that EF sorts migrations by and records in its history
/// table once Up succeeds.
/// </summary>
[DbContext(typeof(EFContext))]
[Migration("20200717225317_ReAddLiveTables")]
public class ReAddLiveTables : Migration
{
    /// <summary>
    /// Creating both tables comes before the two Sql calls because the INSERT statements write into
    /// them. Reordering these steps would make the SQL fail on a missing table.
    /// </summary>
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // Column widths match the Alarm columns in the target model: ExternalId 16, AlarmType 48,
        // AlarmState 48 and CreatedBy 16. That lets INSERT…SELECT copy values without truncation.
        // LastUpdatedBy is also 16 wide because the copy fills it from Alarm.CreatedBy. The
        // DateTimeOffset columns take the provider's default type, which the target model shows as
        // datetimeoffset.
        migrationBuilder.CreateTable(
            name: "LiveAlarm",
            columns: table => new
            {
                ExternalId = table.Column<string>(type: "nvarchar(16)", nullable: false),
                AlarmType = table.Column<string>(type: "nvarchar(48)", nullable: false),
                AlarmState = table.Column<string>(type: "nvarchar(48)", nullable: true),
                EventDate = table.Column<DateTimeOffset>(nullable: false),
                CreatedBy = table.Column<string>(type: "nvarchar(16)", nullable: true),
                CreatedDate = table.Column<DateTimeOffset>(nullable: false),
                LastUpdatedBy = table.Column<string>(type: "nvarchar(16)", nullable: true),
                LastUpdatedDate = table.Column<DateTimeOffset>(nullable: true)
            },
            constraints: table =>
            {
                // The composite key allows one row per (ExternalId, AlarmType). The copy SQL must
                // therefore emit at most one row per pair, which its TOP 1 subqueries ensure even
                // when several alarms share the same EventDate. Both key columns are non-null
                // here, while Alarm allows NULL in them. In the copy, a group whose ExternalId or
                // AlarmType is NULL finds no match, because x.ExternalId = NULL is never true.
                // CROSS APPLY then drops that group, so it never reaches this key.
                table.PrimaryKey("PK_LiveAlarm", x => new { x.ExternalId, x.AlarmType });
            });

        // Mirrors the Reading columns: ExternalId 16, ReadingType 48, Unit 32, and Value as a
        // non-null double (float). The audit columns have the same widths as in LiveAlarm, and
        // LastUpdatedBy is again filled from the source row's CreatedBy.
        migrationBuilder.CreateTable(
            name: "LiveReading",
            columns: table => new
            {
                ExternalId = table.Column<string>(type: "nvarchar(16)", nullable: false),
                ReadingType = table.Column<string>(type: "nvarchar(48)", nullable: false),
                OccurredAt = table.Column<DateTimeOffset>(nullable: false),
                Value = table.Column<double>(nullable: false),
                Unit = table.Column<string>(type: "nvarchar(32)", nullable: true),
                CreatedBy = table.Column<string>(type: "nvarchar(16)", nullable: true),
                CreatedDate = table.Column<DateTimeOffset>(nullable: false),
                LastUpdatedBy = table.Column<string>(type: "nvarchar(16)", nullable: true),
                LastUpdatedDate = table.Column<DateTimeOffset>(nullable: true)
            },
            constraints: table =>
            {
                // Same one-row-per-pair rule as LiveAlarm, keyed on (ExternalId, ReadingType).
                // Reading rows with a NULL ExternalId or ReadingType are skipped by the copy for
                // the same NULL-equality reason.
                table.PrimaryKey("PK_LiveReading", x => new { x.ExternalId, x.ReadingType });
            });

        // The table was created just above and is empty here, but TRUNCATE still clears it before
        // the insert. The leading semicolon ends any previous statement, which T-SQL requires
        // before WITH. readingDates finds the MIN and MAX OccurredAt per pair. The first CROSS
        // APPLY, r, takes the row at the latest time, and ORDER BY ReadingId DESC breaks ties
        // toward the highest id. The second, r2, takes the row at the earliest time, breaking ties
        // toward the lowest id. Value, Unit and OccurredAt come from r, Created* comes from r2,
        // and LastUpdated* comes from r's Created* values.
        migrationBuilder.Sql(
@"
TRUNCATE TABLE LiveReading;

;WITH readingDates (ExternalId, ReadingType, FirstOccurredAt, LastOccurredAt) AS (
	SELECT [ExternalId]
		  ,[ReadingType]
		  ,MIN([OccurredAt])
		  ,MAX([OccurredAt])
	FROM [Reading]
	GROUP BY ExternalId, ReadingType
)	
, liveReadings (ExternalId, ReadingType, OccurredAt, Value, Unit, CreatedBy, CreatedDate, LastUpdatedBy, LastUpdatedDate) AS (
SELECT r.ExternalId, r.ReadingType, r.OccurredAt, r.[Value], r.Unit, r2.CreatedBy, r2.CreatedDate, r.CreatedBy, r.CreatedDate
FROM
	readingDates lrd
	CROSS APPLY (SELECT TOP 1 * FROM Reading x WHERE x.ExternalId = lrd.ExternalId AND x.ReadingType = lrd.ReadingType AND x.OccurredAt = lrd.LastOccurredAt ORDER BY x.ReadingId DESC) r
	CROSS APPLY (SELECT TOP 1 * FROM Reading x WHERE x.ExternalId = lrd.ExternalId AND x.ReadingType = lrd.ReadingType AND x.OccurredAt = lrd.FirstOccurredAt ORDER BY x.ReadingId) r2
)
INSERT INTO LiveReading (ExternalId, ReadingType, OccurredAt, Value, Unit, CreatedBy, CreatedDate, LastUpdatedBy, LastUpdatedDate)
SELECT * FROM liveReadings
");

        // Repeats the reading copy for alarms. alarmDates takes MIN and MAX EventDate per
        // (ExternalId, AlarmType). r is the latest row, with the highest AlarmId among ties, and
        // supplies EventDate and AlarmState. r2 is the earliest row, with the lowest AlarmId among
        // ties, and supplies CreatedBy and CreatedDate. LastUpdatedBy and LastUpdatedDate take r's
        // CreatedBy and CreatedDate. As with readings, SELECT * relies on liveAlarms listing its
        // columns in the same order as the INSERT column list.
        migrationBuilder.Sql(
@"
TRUNCATE TABLE LiveAlarm;

;WITH alarmDates (ExternalId, AlarmType, FirstOccurredAt, LastOccurredAt) AS (
	SELECT [ExternalId]
			,[AlarmType]
			,MIN([EventDate])
			,MAX([EventDate])
	FROM [Alarm]
	GROUP BY ExternalId, AlarmType
)
,liveAlarms (ExternalId, AlarmType, EventDate, AlarmState, CreatedBy, CreatedDate, LastUpdatedBy, LastUpdatedDate) AS (
	SELECT r.ExternalId, r.AlarmType, r.EventDate, r.AlarmState, r2.CreatedBy, r2.CreatedDate, r.CreatedBy, r.CreatedDate
	FROM
		alarmDates lrd
		CROSS APPLY (SELECT TOP 1 * FROM Alarm x WHERE x.ExternalId = lrd.ExternalId AND x.AlarmType = lrd.AlarmType AND x.EventDate = lrd.LastOccurredAt ORDER BY x.AlarmId DESC) r
		CROSS APPLY (SELECT TOP 1 * FROM Alarm x WHERE x.ExternalId = lrd.ExternalId AND x.AlarmType = lrd.AlarmType AND x.EventDate = lrd.FirstOccurredAt ORDER BY x.AlarmId) r2
)
INSERT INTO LiveAlarm (ExternalId, AlarmType, EventDate, AlarmState, CreatedBy, CreatedDate, LastUpdatedBy, LastUpdatedDate)
SELECT * FROM liveAlarms
");
    }

    /// <summary>
    /// Dropping the tables discards only the copied rows, since the Alarm and Reading history that
    /// Up reads from is not touched. No relationship in the target model references either table,
    /// so the two drops can run in any order.
    /// </summary>
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        migrationBuilder.DropTable(
            name: "LiveAlarm");

        migrationBuilder.DropTable(
            name: "LiveReading");
    }

    /// <summary>
    /// Builds only an in-memory model that EF Core reads as the state this migration leaves behind.
    /// It issues no SQL. Warnings 612 and 618 are the C# obsolete-member warnings, switched off so
    /// the model-building calls inside do not raise build warnings.
    /// </summary>
    protected override void BuildTargetModel(ModelBuilder modelBuilder)
    {
#pragma warning disable 612, 618
        // Identifiers are limited to 128 characters, SQL Server's limit. Identity columns are the
        // default way SQL Server generates key values for integer keys in this model.
        modelBuilder
            .HasAnnotation("ProductVersion", "3.1.4")
            .HasAnnotation("Relational:MaxIdentifierLength", 128)
            .HasAnnotation("SqlServer:ValueGenerationStrategy", Microsoft.EntityFrameworkCore.Metadata.SqlServerValueGenerationStrategy.IdentityColumn);

        // Alarm is the history table that the LiveAlarm copy reads. ExternalId, AlarmType and
        // AlarmState each have their own single-column index, and there is no composite index on
        // the pair the copy groups by.
        modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.AlarmEF", b =>
            {
                // bigint identity key. The LiveAlarm copy orders by it to choose one row among
                // alarms that share the same EventDate, taking the highest at the latest time and
                // the lowest at the earliest.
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

                b.Property<DateTimeOffset>("EventDate")
                    .HasColumnType("datetimeoffset");

                // Nullable here, unlike the LiveAlarm key. Alarm rows without an ExternalId
                // therefore produce no LiveAlarm row.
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

        // Circuit has a Guid key generated on add, with no identity annotation. ControllerId is
        // required, while LimiterDeviceId and ProcessTagId are optional. Their relationships are
        // set up in the second CircuitEF block further down.
        modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.CircuitEF", b =>
            {
                b.Property<Guid>("CircuitId")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("uniqueidentifier");

                b.Property<string>("CircuitName")
                    .HasColumnType("nvarchar(1028)");

                b.Property<Guid>("ControllerId")
                    .HasColumnType("uniqueidentifier");

                b.Property<string>("CreatedBy")
                    .HasColumnType("nvarchar(16)");

                b.Property<DateTimeOffset>("CreatedDate")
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

                // Indexes without HasName take EF's default name, built from the table and column,
                // for example IX_Circuit_LimiterDeviceId.
                b.HasIndex("LimiterDeviceId");

                b.HasIndex("ProcessTagId");

                b.ToTable("Circuit");
            });

        // ControllerType is the only required string, and NetworkDeviceId is a required Guid.
        // PanelId is optional, so a controller can exist without a panel.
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

        // DTM carries only its Guid key. Sensor refers to it through the optional DtmId.
        modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.DTMEF", b =>
            {
                b.Property<Guid>("DtmId")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("uniqueidentifier");

                b.HasKey("DtmId");

                b.ToTable("DTM");
            });

        // The table has a bigint identity Id as its key and keeps DeviceId as a separate Guid. The
        // DeviceId index is not unique, so the model allows several rows for one DeviceId, each
        // with its own StartDate and nullable EndDate.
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

                b.Property<DateTimeOffset?>("EndDate")
                    .HasColumnType("datetimeoffset");

                // Required and 16 wide, the same width as the ExternalId columns in Reading, Alarm
                // and the two live tables.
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

        // Each setting row keeps a RequestedValue and a CurrentValue as text up to 32 characters,
        // plus a type and unit. DeviceId is a plain indexed column, since no relationship is
        // configured for it below. StartDate and EndDate are indexed separately.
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

                b.Property<string>("CurrentValue")
                    .HasColumnType("nvarchar(32)");

                b.Property<Guid>("DeviceId")
                    .HasColumnType("uniqueidentifier");

                b.Property<DateTimeOffset?>("EndDate")
                    .HasColumnType("datetimeoffset");

                b.Property<string>("LastUpdatedBy")
                    .HasColumnType("nvarchar(16)");

                b.Property<DateTimeOffset?>("LastUpdatedDate")
                    .HasColumnType("datetimeoffset");

                b.Property<string>("RequestedValue")
                    .HasColumnType("nvarchar(32)");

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

        // Like Device, it pairs a bigint identity key with a Guid, FirmwareInfoId, whose index is
        // not unique. The hash columns hold text up to 48 characters.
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
                    .HasColumnType("nvarchar(12)");

                b.HasKey("Id");

                b.HasIndex("FileName")
                    .HasName("IX_FirmwareInfo_FileName");

                b.HasIndex("FirmwareInfoId")
                    .HasName("IX_FirmwareInfo_FirmwareInfoId");

                b.ToTable("FirmwareInfo");
            });

        // Progress is a smallint, Status an int, and UpdateCompletedDate stays null until set.
        // DeviceId and FirmwareInfoId are indexed Guid columns with no relationship configured.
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

                b.Property<short>("Progress")
                    .HasColumnType("smallint");

                b.Property<int>("Status")
                    .HasColumnType("int");

                b.Property<DateTimeOffset?>("UpdateCompletedDate")
                    .HasColumnType("datetimeoffset");

                b.Property<DateTimeOffset>("UpdateStartedDate")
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

        // Matches the columns and composite key that Up creates. No value generation is
        // configured, so callers must supply both ExternalId and AlarmType.
        modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.LiveAlarmEF", b =>
            {
                b.Property<string>("ExternalId")
                    .HasColumnType("nvarchar(16)");

                b.Property<string>("AlarmType")
                    .HasColumnType("nvarchar(48)");

                b.Property<string>("AlarmState")
                    .HasColumnType("nvarchar(48)");

                b.Property<string>("CreatedBy")
                    .HasColumnType("nvarchar(16)");

                b.Property<DateTimeOffset>("CreatedDate")
                    .HasColumnType("datetimeoffset");

                b.Property<DateTimeOffset>("EventDate")
                    .HasColumnType("datetimeoffset");

                b.Property<string>("LastUpdatedBy")
                    .HasColumnType("nvarchar(16)");

                b.Property<DateTimeOffset?>("LastUpdatedDate")
                    .HasColumnType("datetimeoffset");

                b.HasKey("ExternalId", "AlarmType");

                b.ToTable("LiveAlarm");
            });

        // Matches the LiveReading table from Up and is keyed on (ExternalId, ReadingType). Value
        // maps to float, which SQL Server uses for double.
        modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.LiveReadingEF", b =>
            {
                b.Property<string>("ExternalId")
                    .HasColumnType("nvarchar(16)");

                b.Property<string>("ReadingType")
                    .HasColumnType("nvarchar(48)");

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

                b.Property<string>("Unit")
                    .HasColumnType("nvarchar(32)");

                b.Property<double>("Value")
                    .HasColumnType("float");

                b.HasKey("ExternalId", "ReadingType");

                b.ToTable("LiveReading");
            });

        // Name is required, and its unique index with a default name makes the database reject a
        // second location with the same name.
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

        // Data is nvarchar(max), the only unbounded column apart from Panel's Discriminator.
        // ExternalId is 16 wide, like the other ExternalId columns.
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
                    .HasColumnType("nvarchar(16)");

                b.Property<DateTimeOffset>("SentAt")
                    .HasColumnType("datetimeoffset");

                b.Property<string>("SentBy")
                    .HasColumnType("nvarchar(16)");

                b.Property<string>("SentTo")
                    .HasColumnType("nvarchar(16)");

                b.Property<string>("Subject")
                    .HasColumnType("nvarchar(256)");

                b.HasKey("MessageId");

                b.ToTable("Message");
            });

        // IsAvailable maps to bit. LocationId is an optional link to Location, configured in the
        // relationship block below.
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

        // The Panel table holds rows for both PanelEF and GenesisPanelEF in one table. The
        // Discriminator column records which type each row is.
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

                // Base rows store "PanelEF", and GenesisPanelEF rows store "GenesisPanelEF", as
                // set below. EF uses this value to choose the CLR type when it materializes a row.
                b.HasDiscriminator<string>("Discriminator").HasValue("PanelEF");
            });

        // Like Location, the name is required and backed by a unique index.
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

        // Reading is the history table that the LiveReading copy reads. ReadingId, a bigint
        // identity, is its tie-breaker. Only ExternalId has an index here.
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

                b.HasIndex("ExternalId")
                    .HasName("IX_Reading_ExternalId");

                b.ToTable("Reading");
            });

        // Each sensor must belong to a circuit through the required CircuitId and may point to a
        // DTM through DtmId. DtmAddress is a non-null int.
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

        // Stored in the Panel table with "GenesisPanelEF" in Discriminator. Its ExternalId column
        // is nullable, so base PanelEF rows leave it empty.
        modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.GenesisPanelEF", b =>
            {
                b.HasBaseType("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF");

                b.Property<string>("ExternalId")
                    .HasColumnType("nvarchar(16)");

                b.HasDiscriminator().HasValue("GenesisPanelEF");
            });

        // This second block for CircuitEF adds relationships to the same entity. Controller is
        // required with Restrict, so deleting a controller that still has circuits fails instead
        // of cascading. LimiterDevice is a second, optional link to the Controller table without
        // an inverse collection.
        modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.CircuitEF", b =>
            {
                b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", "Controller")
                    .WithMany("Circuits")
                    .HasForeignKey("ControllerId")
                    .OnDelete(DeleteBehavior.Restrict)
                    .IsRequired();

                // No OnDelete is given, so EF's default for an optional relationship applies:
                // ClientSetNull, which clears the key only on tracked dependents.
                b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", "LimiterDevice")
                    .WithMany()
                    .HasForeignKey("LimiterDeviceId");

                b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ProcessTagEF", "ProcessTag")
                    .WithMany()
                    .HasForeignKey("ProcessTagId");
            });

        // A controller must reference a NetworkDevice, and Restrict blocks deleting a device that
        // controllers still use. Panel is optional and fills PanelEF.Controllers.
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

        // Optional, so a network device may have no location.
        modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NetworkDeviceEF", b =>
            {
                b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.LocationEF", "Location")
                    .WithMany()
                    .HasForeignKey("LocationId");
            });

        // Declared on the base type, so GenesisPanelEF rows get the same optional NetworkDevice
        // link.
        modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF", b =>
            {
                b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NetworkDeviceEF", "NetworkDevice")
                    .WithMany()
                    .HasForeignKey("NetworkDeviceId");
            });

        // Circuit is required with Restrict, so a circuit with sensors cannot be deleted directly.
        // Dtm is optional and has no inverse collection.
        modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.SensorEF", b =>
            {
                b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.CircuitEF", "Circuit")
                    .WithMany("Sensors")
                    .HasForeignKey("CircuitId")
                    .OnDelete(DeleteBehavior.Restrict)
                    .IsRequired();

                b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.DTMEF", "Dtm")
                    .WithMany()
                    .HasForeignKey("DtmId");
            });
#pragma warning restore 612, 618
    }
}
