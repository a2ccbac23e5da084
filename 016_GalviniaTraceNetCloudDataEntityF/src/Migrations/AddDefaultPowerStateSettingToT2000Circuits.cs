/*
 * Seeds a 'PowerState' setting of 'Enabled' for each current circuit that has none, where the
 * circuit sits under a controller whose current Device row has the device type named in the query,
 * and lets Down close those seeded rows again. Up and Down each pass one raw T-SQL string to
 * migrationBuilder.Sql, so the migration changes rows only and issues no table or column
 * operation. The two scripts are linked by the marker that Up writes into CreatedBy and
 * LastUpdatedBy, which Down then searches for. BuildTargetModel describes, by entity name strings,
 * the model EF assumes once this migration has run.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Migrations {
    /// <summary>
    /// Binds the migration to EFContext; EF orders migrations by the id string in the Migration
    /// attribute, so its numeric prefix decides where this one runs relative to the others.
    /// </summary>
    [DbContext(typeof(EFContext))]
    [Migration("20211014210651_AddDefaultPowerStateSettingToT2000Circuits")]
    public class AddDefaultPowerStateSettingToT2000Circuits : Migration {
        /// <summary>
        /// The first CTE collects circuits that already have an open PowerState setting. The second
        /// repeats the same joins without the setting join and drops those ids with NOT IN, leaving
        /// the circuits that still need one. Both require an open Device row for the circuit
        /// itself, matched on DeviceId = CircuitId, and an open Device row for its controller with
        /// the matching DeviceType, so circuits or controllers whose device rows are all ended are
        /// skipped. Here "open" always means EndDate IS NULL. The leading semicolon ends any
        /// earlier statement in the batch, which T-SQL requires before WITH.
        /// </summary>
        private const string UpSql = @"
;WITH T2000CircuitsWithPowerState AS (
	SELECT circuit.CircuitId
	FROM
		Circuit circuit
		JOIN Device circuitdevice ON circuitdevice.DeviceId = circuit.CircuitId AND circuitdevice.EndDate IS NULL
		JOIN Controller controller ON controller.ControllerId = circuit.ControllerId
		JOIN Device controllerdevice ON controllerdevice.DeviceId = controller.ControllerId AND controllerdevice.DeviceType = 'T2000' AND controllerdevice.EndDate IS NULL
		JOIN DeviceSetting circuitsetting ON circuitsetting.DeviceId = circuit.CircuitId AND circuitsetting.SettingType = 'PowerState' AND circuitsetting.EndDate IS NULL
)
, T2000CircuitsWithoutPowerState AS (
	SELECT circuit.CircuitId
	FROM
		Circuit circuit
		JOIN Device circuitdevice ON circuitdevice.DeviceId = circuit.CircuitId AND circuitdevice.EndDate IS NULL
		JOIN Controller controller ON controller.ControllerId = circuit.ControllerId
		JOIN Device controllerdevice ON controllerdevice.DeviceId = controller.ControllerId AND controllerdevice.DeviceType = 'T2000' AND controllerdevice.EndDate IS NULL
	WHERE
		circuit.CircuitId NOT IN (SELECT * FROM T2000CircuitsWithPowerState)
)
INSERT INTO DeviceSetting ([DeviceId],	[SettingType],		[SettingUnit],	[CurrentValue],	[RequestedValue],	[StartDate],	[EndDate],	[CreatedBy],		[CreatedDate],	[LastUpdatedBy],	[LastUpdatedDate],	[DeviceIndex])
SELECT						CircuitId,	'PowerState',		'',				'Enabled',		'Enabled',			GETUTCDATE(),	NULL,		'Up_T2000Pwr',		GETUTCDATE(),	'Up_T2000Pwr',		GETUTCDATE(),		0
FROM T2000CircuitsWithoutPowerState
";
        /// <summary>
        /// Ends rows instead of deleting them: it stamps EndDate and overwrites LastUpdatedBy with
        /// 'Down_T2000Pwr', so the row stays as history. It matches on LastUpdatedBy rather than
        /// CreatedBy. A seeded row whose LastUpdatedBy was later changed stays open. Any open
        /// PowerState row that still carries the Up marker is closed, whatever its device. Once
        /// these rows are closed, the affected circuits have no open PowerState row, so running Up
        /// again inserts fresh ones.
        /// </summary>
        private const string DownSql = @"
UPDATE [DeviceSetting]
SET
	EndDate = GETUTCDATE(),
	LastUpdatedBy = 'Down_T2000Pwr',
	LastUpdatedDate = GETUTCDATE()
WHERE
	SettingType = 'PowerState' AND
	LastUpdatedBy = 'Up_T2000Pwr' AND
	EndDate IS NULL
";
        /// <summary>
        /// A second run of Up inserts nothing, because every targeted circuit now appears in the
        /// first CTE. Example: circuits A and B under a matching controller, with only A holding an
        /// open PowerState row. Up inserts one row for B, with CurrentValue and RequestedValue
        /// 'Enabled', DeviceIndex 0, and 'Up_T2000Pwr' as creator and updater. SettingId is left
        /// out of the column list so the IDENTITY column assigns it. GETUTCDATE returns a datetime
        /// that SQL Server converts to datetimeoffset with a zero offset for the three date
        /// columns.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder) {
            migrationBuilder.Sql(UpSql);
        }

        /// <summary>
        /// Down finds its rows only through the Up marker in LastUpdatedBy. Rows Up inserted that
        /// no longer carry it are outside its reach.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder) {
            migrationBuilder.Sql(DownSql);
        }

        /// <summary>
        /// Entities are named by strings rather than CLR types, so this method does not depend on
        /// the entity classes compiling. Each first Entity call sets the scalar properties, keys
        /// and indexes of one entity. Later Entity calls for the same names add the relationships.
        /// Circuit, Device, Controller and DeviceSetting are the tables the raw scripts query, so
        /// their column names here must match the names used in that SQL.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder) {
            // 128 is SQL Server's limit on identifier length. The IdentityColumn strategy makes
            // integer keys that are generated on add map to IDENTITY columns. Each long key below
            // also repeats that strategy on the property itself.
            modelBuilder
                .HasAnnotation("ProductVersion", "3.1.4")
                .HasAnnotation("Relational:MaxIdentifierLength", 128)
                .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

            // Alarm rows use a bigint IDENTITY key, so the database assigns AlarmId on insert.
            // State, type and external id each get their own single-column index.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.AlarmEF", b => {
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

                b.Property<System.DateTimeOffset>("CreatedDate")
                    .HasColumnType("datetimeoffset");

                // tinyint maps to byte, so DeviceIndex holds 0 to 255. The seeding script writes 0
                // into the same-named DeviceSetting column.
                b.Property<byte>("DeviceIndex")
                    .HasColumnType("tinyint");

                b.Property<System.DateTimeOffset>("EventDate")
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

            // CircuitId is a Guid marked ValueGeneratedOnAdd with no IDENTITY annotation, so EF
            // Core supplies the value on insert rather than the database. The scripts match this
            // same Guid against Device.DeviceId and DeviceSetting.DeviceId to reach a circuit's
            // device history and settings.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.CircuitEF", b => {
                b.Property<System.Guid>("CircuitId")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("uniqueidentifier");

                b.Property<string>("CircuitName")
                    .HasColumnType("nvarchar(1028)");

                b.Property<int>("CircuitNumber")
                    .HasColumnType("int");

                b.Property<System.Guid>("ControllerId")
                    .HasColumnType("uniqueidentifier");

                b.Property<string>("CreatedBy")
                    .HasColumnType("nvarchar(16)");

                b.Property<System.DateTimeOffset>("CreatedDate")
                    .HasColumnType("datetimeoffset");

                // Circuit is mapped table-per-hierarchy. Base CircuitEF rows and the HTC and HTC3
                // subtypes share the Circuit table, and EF writes 'Circuit', 'HTC' or 'HTC3' here
                // to tell them apart. The seeding script does not filter on this column, so it
                // reaches every subtype.
                b.Property<string>("Discriminator")
                    .IsRequired()
                    .HasColumnType("nvarchar(max)");

                b.Property<bool>("IsAvailable")
                    .HasColumnType("bit");

                b.Property<string>("LastUpdatedBy")
                    .HasColumnType("nvarchar(max)");

                b.Property<System.DateTimeOffset?>("LastUpdatedDate")
                    .HasColumnType("datetimeoffset");

                // Nullable, so a circuit may have no limiter. The relationship configured further
                // down points this key at a Controller, not at a Device row.
                b.Property<System.Guid?>("LimiterDeviceId")
                    .HasColumnType("uniqueidentifier");

                b.Property<System.Guid?>("ProcessTagId")
                    .HasColumnType("uniqueidentifier");

                b.Property<string>("RegistrationStatus")
                    .HasColumnType("nvarchar(16)");

                b.HasKey("CircuitId");

                b.HasIndex("CircuitName")
                    .HasName("IX_Circuit_Name");

                // Indexes the Circuit to Controller join that both CTEs in the seeding script
                // perform.
                b.HasIndex("ControllerId")
                    .HasName("IX_Circuit_ControllerId");

                b.HasIndex("LimiterDeviceId");

                b.HasIndex("ProcessTagId");

                b.ToTable("Circuit");

                b.HasDiscriminator<string>("Discriminator").HasValue("Circuit");
            });

            // ControllerId is the Guid the script matches against Device.DeviceId to read the
            // controller's current DeviceType. The ControllerType column here is separate, and the
            // script never reads it.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", b => {
                b.Property<System.Guid>("ControllerId")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("uniqueidentifier");

                b.Property<string>("ControllerSubType")
                    .HasColumnType("nvarchar(32)");

                b.Property<string>("ControllerType")
                    .IsRequired()
                    .HasColumnType("nvarchar(32)");

                b.Property<string>("CreatedBy")
                    .HasColumnType("nvarchar(16)");

                b.Property<System.DateTimeOffset>("CreatedDate")
                    .HasColumnType("datetimeoffset");

                b.Property<bool>("IsAvailable")
                    .HasColumnType("bit");

                b.Property<string>("LastUpdatedBy")
                    .HasColumnType("nvarchar(max)");

                b.Property<System.DateTimeOffset?>("LastUpdatedDate")
                    .HasColumnType("datetimeoffset");

                b.Property<string>("Name")
                    .HasColumnType("nvarchar(1028)");

                // Non-nullable Guid, matching the required relationship to NetworkDevice
                // configured below.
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

            // DTM holds only its key. Sensors point at it through their nullable DtmId, and the
            // relationship at the end exposes them as the DTM's RTDs collection.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.DTMEF", b => {
                b.Property<System.Guid>("DtmId")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("uniqueidentifier");

                b.HasKey("DtmId");

                b.ToTable("DTM");
            });

            // Device rows form a history. The bigint IDENTITY Id is the row key, while DeviceId
            // repeats across rows for the same device, and StartDate and nullable EndDate bound
            // each row. The scripts treat EndDate IS NULL as the current row, so the joins return
            // one result per open row that matches.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.DeviceEF", b => {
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

                // Nullable and compared to a literal in the script. A NULL DeviceType never
                // satisfies that equality, so such controllers are left out.
                b.Property<string>("DeviceType")
                    .HasColumnType("nvarchar(32)");

                b.Property<System.DateTimeOffset?>("EndDate")
                    .HasColumnType("datetimeoffset");

                // ExternalId and SerialNumber are both required, with limits of 16 and 8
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

                // Non-unique, since one DeviceId appears on several history rows. It backs the
                // DeviceId equality joins in the script.
                b.HasIndex("DeviceId")
                    .HasName("IX_Device_DeviceId");

                b.HasIndex("ExternalId")
                    .HasName("IX_Device_ExternalId");

                b.ToTable("Device");
            });

            // Settings follow the same history pattern. SettingId is the IDENTITY key, DeviceId
            // and SettingType identify the setting, and the row with EndDate IS NULL is the live
            // one. Up adds such rows and Down closes them.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.DeviceSettingEF", b => {
                b.Property<long>("SettingId")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("bigint")
                    .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                b.Property<string>("CreatedBy")
                    .HasColumnType("nvarchar(16)");

                b.Property<System.DateTimeOffset>("CreatedDate")
                    .HasColumnType("datetimeoffset");

                // CurrentValue and RequestedValue are free strings up to 1028 characters. The seed
                // writes 'Enabled' into both.
                b.Property<string>("CurrentValue")
                    .HasColumnType("nvarchar(1028)");

                b.Property<System.Guid>("DeviceId")
                    .HasColumnType("uniqueidentifier");

                b.Property<byte>("DeviceIndex")
                    .HasColumnType("tinyint");

                b.Property<System.DateTimeOffset?>("EndDate")
                    .HasColumnType("datetimeoffset");

                // Both script markers fit this 16-character limit: 'Up_T2000Pwr' is 11 characters
                // and 'Down_T2000Pwr' is 13. CreatedBy above has the same limit and receives the
                // 11-character Up marker.
                b.Property<string>("LastUpdatedBy")
                    .HasColumnType("nvarchar(16)");

                b.Property<System.DateTimeOffset?>("LastUpdatedDate")
                    .HasColumnType("datetimeoffset");

                b.Property<string>("RequestedValue")
                    .HasColumnType("nvarchar(1028)");

                // Not indexed. The script's SettingType = 'PowerState' test runs on rows already
                // narrowed by the DeviceId join.
                b.Property<string>("SettingType")
                    .HasColumnType("nvarchar(48)");

                b.Property<string>("SettingUnit")
                    .HasColumnType("nvarchar(32)");

                b.Property<System.DateTimeOffset>("StartDate")
                    .HasColumnType("datetimeoffset");

                b.HasKey("SettingId");

                b.HasIndex("DeviceId")
                    .HasName("IX_DeviceSetting_DeviceId");

                // Indexes EndDate, the column both scripts test with IS NULL.
                b.HasIndex("EndDate")
                    .HasName("IX_DeviceSetting_EndDate");

                b.HasIndex("StartDate")
                    .HasName("IX_DeviceSetting_StartDate");

                b.ToTable("DeviceSetting");
            });

            // Like Device, FirmwareInfo has a bigint IDENTITY Id separate from a Guid
            // FirmwareInfoId, which is indexed but not unique in this model. MD5Hash and SHA1Hash
            // allow 48 characters, enough for hex digests of 32 and 40 characters.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.FirmwareInfoEF", b => {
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

            // Refers to a device and a firmware record through the plain Guid columns DeviceId and
            // FirmwareInfoId. This model configures no relationship for them, so both are only
            // indexed values.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.FirmwareUpdateProgressEF", b => {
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

                // smallint maps to short, so Progress ranges from -32768 to 32767. Status is an
                // int, and UpdateCompletedDate is nullable while UpdateStartedDate is required.
                b.Property<short>("Progress")
                    .HasColumnType("smallint");

                b.Property<int>("Status")
                    .HasColumnType("int");

                b.Property<System.DateTimeOffset?>("UpdateCompletedDate")
                    .HasColumnType("datetimeoffset");

                b.Property<System.DateTimeOffset>("UpdateStartedDate")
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

            // Iso rows tie to a device by an indexed DeviceId Guid without a configured
            // relationship. The name and both paths are capped at 1028 characters.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.IsoEF", b => {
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

            // Unlike Alarm, LiveAlarm stores the device as a Guid DeviceId, tracks who last
            // updated it, and has no index besides its key.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.LiveAlarmEF", b => {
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

            // LiveReading keeps the reading as a float, which maps to double, with a string type
            // and unit and a Guid DeviceId. Only the key is indexed.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.LiveReadingEF", b => {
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

                b.Property<double>("Value")
                    .HasColumnType("float");

                b.HasKey("LiveReadingId");

                b.ToTable("LiveReading");
            });

            // Name is required, and the unique index below lets no two locations share one.
            // TerminateDate is nullable.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.LocationEF", b => {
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

                // Unique index with no explicit name, so EF derives the index name from the table
                // and column.
                b.HasIndex("Name")
                    .IsUnique();

                b.ToTable("Location");
            });

            // Message keeps its payload in Data as nvarchar(max). SentAt and ReceivedAt are both
            // required timestamps, while the sender and recipient fields are short strings.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.MessageEF", b => {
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

            // NetworkDevice has a required DeviceType and an optional LocationId. The index on
            // LocationId serves the optional relationship to Location configured below.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NetworkDeviceEF", b => {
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

            // Notes attach free text, nvarchar(max), to a device by an indexed DeviceId Guid. No
            // relationship is configured for that column.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NotesEF", b => {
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

            // Panel is also table-per-hierarchy. Base rows store 'Panel' and GenesisPanel rows
            // store 'GenesisPanel' in Discriminator.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF", b => {
                b.Property<System.Guid>("PanelId")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("uniqueidentifier");

                b.Property<string>("CreatedBy")
                    .HasColumnType("nvarchar(16)");

                b.Property<System.DateTimeOffset>("CreatedDate")
                    .HasColumnType("datetimeoffset");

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

                b.HasDiscriminator<string>("Discriminator").HasValue("Panel");
            });

            // ProcessTag mirrors Location: a required name under a unique index, and a nullable
            // TerminateDate. Circuits refer to it through their optional ProcessTagId.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ProcessTagEF", b => {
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

            // Reading stores ReadingType and Unit as strings and ExternalId as nvarchar(16). It
            // has no index besides its key.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ReadingEF", b => {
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

                b.ToTable("Reading");
            });

            // ReadingHistory stores the same kind of fields in compact form: ReadingType and Unit
            // as tinyint codes, and ExternalId as bigint.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ReadingHistoryEF", b => {
                b.Property<long>("ReadingId")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("bigint")
                    .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                b.Property<byte>("DeviceIndex")
                    .HasColumnType("tinyint");

                b.Property<long>("ExternalId")
                    .HasColumnType("bigint");

                b.Property<System.DateTimeOffset>("OccurredAt")
                    .HasColumnType("datetimeoffset");

                b.Property<byte>("ReadingType")
                    .HasColumnType("tinyint");

                b.Property<double>("ReadingValue")
                    .HasColumnType("float");

                b.Property<byte>("Unit")
                    .HasColumnType("tinyint");

                b.HasKey("ReadingId");

                // The index keys on ExternalId, ReadingType, DeviceIndex and OccurredAt in that
                // order, with ReadingValue and Unit as included columns. A lookup that fixes the
                // first three keys and ranges over OccurredAt can therefore be answered from the
                // index alone. A query that does not constrain ExternalId cannot seek on this
                // index.
                b.HasIndex("ExternalId", "ReadingType", "DeviceIndex", "OccurredAt")
                    .HasName("IX_ReadingHistory_ExternalId_ReadingType_DeviceIndex_OccurredAt")
                    .HasAnnotation("SqlServer:Include", new[] { "ReadingValue", "Unit" });

                b.ToTable("ReadingHistory");
            });

            // A sensor must belong to a circuit, and its name and type are required. DtmId is
            // optional and DtmAddress is an int. CircuitId and DtmId are indexed for the
            // relationships configured at the end.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.SensorEF", b => {
                b.Property<System.Guid>("SensorId")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("uniqueidentifier");

                b.Property<System.Guid>("CircuitId")
                    .HasColumnType("uniqueidentifier");

                b.Property<string>("CreatedBy")
                    .HasColumnType("nvarchar(16)");

                b.Property<System.DateTimeOffset>("CreatedDate")
                    .HasColumnType("datetimeoffset");

                b.Property<int>("DtmAddress")
                    .HasColumnType("int");

                b.Property<System.Guid?>("DtmId")
                    .HasColumnType("uniqueidentifier");

                b.Property<bool>("IsAvailable")
                    .HasColumnType("bit");

                b.Property<string>("LastUpdatedBy")
                    .HasColumnType("nvarchar(max)");

                b.Property<System.DateTimeOffset?>("LastUpdatedDate")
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

            // HTC3 adds no columns. Its rows are Circuit rows marked only by the Discriminator
            // value.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.HTC3EF", b => {
                b.HasBaseType("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.CircuitEF");

                b.HasDiscriminator().HasValue("HTC3");
            });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.HTCEF", b => {
                b.HasBaseType("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.CircuitEF");

                b.HasDiscriminator().HasValue("HTC");
            });

            // ExternalId is declared on the subtype but stored in the shared Panel table, so the
            // column is nullable and holds null for base Panel rows.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.GenesisPanelEF", b => {
                b.HasBaseType("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF");

                b.Property<string>("ExternalId")
                    .HasColumnType("nvarchar(16)");

                b.HasDiscriminator().HasValue("GenesisPanel");
            });

            // Restrict makes the database refuse to delete a Controller that still has circuits,
            // so those circuits must be moved or removed first. IsRequired keeps ControllerId
            // non-nullable, matching its Guid type above.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.CircuitEF", b => {
                b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", "Controller")
                    .WithMany("Circuits")
                    .HasForeignKey("ControllerId")
                    .OnDelete(DeleteBehavior.Restrict)
                    .IsRequired();

                // A second relationship to ControllerEF, on a different key. WithMany() with no
                // argument gives Controller no navigation back, so limited circuits never appear
                // in its Circuits collection.
                b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", "LimiterDevice")
                    .WithMany()
                    .HasForeignKey("LimiterDeviceId");

                b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ProcessTagEF", "ProcessTag")
                    .WithMany()
                    .HasForeignKey("ProcessTagId");
            });

            // Every controller needs a network device, and Restrict blocks deleting a network
            // device that controllers still use.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", b => {
                b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NetworkDeviceEF", "NetworkDevice")
                    .WithMany()
                    .HasForeignKey("NetworkDeviceId")
                    .OnDelete(DeleteBehavior.Restrict)
                    .IsRequired();

                // Optional, so a controller may stand outside any panel. Panels reach their
                // controllers through the Controllers collection.
                b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF", "Panel")
                    .WithMany("Controllers")
                    .HasForeignKey("PanelId");
            });

            // Optional link with no navigation back from Location, so a network device may have no
            // location.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NetworkDeviceEF", b => {
                b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.LocationEF", "Location")
                    .WithMany()
                    .HasForeignKey("LocationId");
            });

            // A panel may also refer to a network device, independently of the required link each
            // of its controllers has to one.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF", b => {
                b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NetworkDeviceEF", "NetworkDevice")
                    .WithMany()
                    .HasForeignKey("NetworkDeviceId");
            });

            // Required and restricted: a circuit cannot be deleted while sensors still refer to
            // it.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.SensorEF", b => {
                b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.CircuitEF", "Circuit")
                    .WithMany("Sensors")
                    .HasForeignKey("CircuitId")
                    .OnDelete(DeleteBehavior.Restrict)
                    .IsRequired();

                // Optional link. A DTM lists its sensors under the navigation name RTDs.
                b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.DTMEF", "Dtm")
                    .WithMany("RTDs")
                    .HasForeignKey("DtmId");
            });
        }
    }
}
