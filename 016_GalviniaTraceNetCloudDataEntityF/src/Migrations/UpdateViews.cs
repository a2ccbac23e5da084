/*
 * Replaces three SQL Server views over the circuit, device, controller, panel, network device and
 * location tables, and records the Entity Framework model that matches the schema once the views
 * are in place. Up hands each view script to migrationBuilder.Sql. Each script drops its view if
 * it exists and then recreates it schema-bound, with a GO line putting the drop and the create in
 * separate batches. BuildTargetModel describes the mapped entities by type-name string: their
 * columns, keys, indexes, triggers, panel subtypes and relationships.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Galvinia.TraceNetCloud.Data.EntityFramework;

#nullable disable

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Migrations
{
    /// <summary>
    /// DbContext ties this migration to EFContext. The Migration id sorts it among that context's
    /// migrations. Once the migration is applied, its id is written to the migrations history
    /// table, so Up is not run again against the same database.
    /// </summary>
    [DbContext(typeof(EFContext))]
    [Migration("20240502230537_UpdateViews")]
    public class UpdateViews : Migration
    {
        /// <summary>
        /// Recreates vwCircuitDetails with one row per circuit whose Device row has a null EndDate,
        /// which is the open row among that id's Device rows. Controller, network device (named
        /// bridge) and location are inner joins, so a circuit whose bridge has a null LocationId
        /// drops out. Panel is a left join: a controller with no PanelId reports its own id and
        /// name as PanelId and PanelName. A circuit with no process tag still appears, with
        /// ProcessTag null.
        /// </summary>
        private const string SqlUpdateCircuitDetailView = @"
IF EXISTS (SELECT * FROM sys.views WHERE object_id = OBJECT_ID(N'[dbo].[vwCircuitDetails]'))
BEGIN
    DROP VIEW [dbo].[vwCircuitDetails];
END
GO

CREATE VIEW [dbo].[vwCircuitDetails]
WITH SCHEMABINDING
AS
SELECT
    circuit.CircuitId,
    circuitDevice.ExternalId,
	circuit.ProcessTagId,
    circuit.CircuitName,
    circuit.CircuitNumber,
    circuit.IsAvailable,
	circuit.CreatedDate,
	
	processtag.[Name] AS ProcessTag,

    circuit.ControllerId,
	controller.[Name] AS ControllerName,
	controller.ControllerType,

    ISNULL(panel.PanelId, controller.ControllerId) AS PanelId,
    ISNULL(panel.[Name], controller.[Name]) AS PanelName,
    
	bridge.NetworkDeviceId AS BridgeId,
	bridge.[Name] AS BridgeName,

	[location].LocationId,
	[location].[Name] AS LocationName
FROM
    dbo.Circuit AS circuit
	JOIN dbo.Device AS circuitDevice ON circuit.CircuitId = circuitDevice.DeviceId AND circuitDevice.EndDate IS NULL
	JOIN dbo.Controller controller ON controller.ControllerId = circuit.ControllerId
    LEFT JOIN dbo.Panel panel ON panel.PanelId = controller.PanelId
	JOIN dbo.NetworkDevice bridge ON bridge.NetworkDeviceId = controller.NetworkDeviceId
	JOIN dbo.[Location] [location] ON [location].LocationId = bridge.LocationId
	LEFT JOIN dbo.ProcessTag processtag ON processtag.ProcessTagId = circuit.ProcessTagId
GO";


        /// <summary>
        /// Recreates vwCurrentAlarms with one row per live alarm on a Configured circuit with an
        /// open Device row, leaving out alarms in state Normal or of type None. The loto and
        /// disabled left joins act as exclusions. An open LockoutTagOut setting of 'On' or 'true',
        /// or an open PowerState containing 'Disabled', gives a non-null SettingId, and the WHERE
        /// clause then drops the alarm. The ds join picks the open setting paired with the alarm
        /// type. For example, a CurrentHigh alarm shows the CurrentHighAlarm value as
        /// AlarmThreshold, or '--' when no such setting exists.
        /// </summary>
        private const string SqlUpdateCurrentAlarmsView = @"
IF EXISTS (SELECT * FROM sys.views WHERE object_id = OBJECT_ID(N'[dbo].[vwCurrentAlarms]'))
BEGIN
    DROP VIEW [dbo].[vwCurrentAlarms];
END
GO

CREATE VIEW [dbo].[vwCurrentAlarms]
WITH SCHEMABINDING
AS
SELECT 
	ISNULL([location].[LocationId], '00000000-0000-0000-0000-000000000000') AS LocationId
	,ISNULL([location].[Name], '[Unassigned]') AS LocationName
	,ISNULL(panel.PanelId, controller.ControllerId) AS [PanelId]
	,ISNULL(panel.[Name], controller.[Name]) AS PanelName
	,controller.ControllerId
	,controller.[ControllerType]
	,controller.[Name] AS ControllerName
	,c.CircuitId
	,c.[CircuitName]
	,la.LiveAlarmId
	,la.LastUpdatedDate
	,la.[AlarmType]
	,la.[DeviceIndex]
	,la.[AlarmState]
	,CASE 
		WHEN ds.CurrentValue IS NOT NULL THEN CAST(ds.CurrentValue AS VARCHAR(50))
		ELSE '--' 
	END AS [AlarmThreshold]
	,COUNT_BIG(*) AS Count
FROM dbo.[LiveAlarm] la
	JOIN dbo.[Device] d ON d.DeviceId = la.DeviceId AND d.EndDate IS NULL
	JOIN dbo.[Circuit] c ON c.CircuitId = la.DeviceId AND c.RegistrationStatus = 'Configured'
	JOIN dbo.[Controller] controller ON controller.ControllerId = c.ControllerId
	JOIN dbo.[NetworkDevice] nd ON nd.NetworkDeviceId = controller.NetworkDeviceId
	JOIN dbo.[Location] location ON location.LocationId = nd.LocationId
	LEFT JOIN dbo.[Panel] panel ON panel.PanelId = controller.PanelId
	LEFT JOIN dbo.DeviceSetting loto ON loto.DeviceId = c.CircuitId AND loto.SettingType = 'LockoutTagOut' AND loto.EndDate IS NULL AND loto.CurrentValue IN ('On', 'true')
	LEFT JOIN dbo.DeviceSetting disabled ON disabled.DeviceId = c.CircuitId AND disabled.SettingType = 'PowerState' AND disabled.EndDate IS NULL AND disabled.CurrentValue LIKE '%Disabled%'
	LEFT JOIN dbo.DeviceSetting ds ON ds.DeviceId = c.CircuitId AND ds.EndDate IS NULL AND 
		1 = CASE
				WHEN la.AlarmType = 'TemperatureTrip' AND ds.SettingType = 'TemperatureHighTrip' THEN 1
				WHEN la.AlarmType = 'TemperatureHigh' AND ds.SettingType = 'TemperatureHighAlarm' THEN 1
				WHEN la.AlarmType = 'TemperatureLow' AND ds.SettingType = 'TemperatureLowAlarm' THEN 1
				WHEN la.AlarmType = 'CurrentTrip' AND ds.SettingType = 'CurrentHighTrip' THEN 1
				WHEN la.AlarmType = 'CurrentHigh' AND ds.SettingType = 'CurrentHighAlarm' THEN 1
				WHEN la.AlarmType = 'CurrentLow' AND ds.SettingType = 'CurrentLowAlarm' THEN 1
				WHEN la.AlarmType = 'GroundCurrentTrip' AND ds.SettingType = 'GroundCurrentHighTrip' THEN 1
				WHEN la.AlarmType = 'GroundCurrentHigh' AND ds.SettingType = 'GroundCurrentHighAlarm' THEN 1
				ELSE 0
			END
WHERE la.AlarmState <> 'Normal' AND la.AlarmType <> 'None' AND loto.SettingId IS NULL AND disabled.SettingId IS NULL
GROUP BY 
	[location].[LocationId]
	,[location].[Name]
	,panel.PanelId
	,panel.[Name]
	,controller.ControllerId
	,controller.[ControllerType]
	,controller.[Name]
	,c.CircuitId
	,c.[CircuitName]
	,la.LiveAlarmId
	,la.LastUpdatedDate
	,la.[AlarmType]
	,la.[DeviceIndex]
	,la.[AlarmState]
	,ds.CurrentValue
GO";


        /// <summary>
        /// Recreates vwPanelCircuits with one row per Configured circuit whose own Device row and
        /// whose controller's Device row both have a null EndDate. Location is joined but none of
        /// its columns are selected, so its only effect is to leave out circuits whose bridge has
        /// no matching location. As in the other two views, a controller without a panel takes the
        /// panel's place. PanelId falls back to ControllerId, and the panel name column, exposed as
        /// Expr1, falls back to the controller name.
        /// </summary>
        private const string SqlUpdatePanelCircuitsView = @"
IF EXISTS (SELECT * FROM sys.views WHERE object_id = OBJECT_ID(N'[dbo].[vwPanelCircuits]'))
BEGIN
    DROP VIEW [dbo].[vwPanelCircuits];
END
GO

CREATE VIEW [dbo].[vwPanelCircuits]
WITH SCHEMABINDING
AS
SELECT        circuitDevice.DeviceId, circuitDevice.ExternalId, circuit.ControllerId, ISNULL(panel.PanelId, controller.ControllerId) AS PanelId, controller.NetworkDeviceId, ISNULL(panel.Name, controller.Name) AS Expr1, circuit.ProcessTagId, 
                         circuit.CircuitName, circuit.CircuitNumber, circuit.IsAvailable
FROM            dbo.Circuit AS circuit INNER JOIN
                         dbo.Device AS circuitDevice ON circuit.CircuitId = circuitDevice.DeviceId AND circuitDevice.EndDate IS NULL INNER JOIN
                         dbo.Controller AS controller ON controller.ControllerId = circuit.ControllerId INNER JOIN
                         dbo.Device AS controllerDevice ON controllerDevice.DeviceId = controller.ControllerId AND controllerDevice.EndDate IS NULL INNER JOIN
                         dbo.NetworkDevice AS bridge ON bridge.NetworkDeviceId = controller.NetworkDeviceId INNER JOIN
                         dbo.Location AS loc ON loc.LocationId = bridge.LocationId LEFT OUTER JOIN
                         dbo.Panel AS panel ON panel.PanelId = controller.PanelId
WHERE        (circuit.RegistrationStatus = 'Configured')
GO";

        /// <summary>
        /// Each Sql call adds one raw SQL operation. Entity Framework's SQL Server generator splits
        /// that text at GO lines, and this matters because CREATE VIEW has to be the first
        /// statement in its batch. The three scripts replace separate views, and none of them reads
        /// another view, so the order of the calls carries no dependency. The SCHEMABINDING in each
        /// script binds the view to the dbo tables it names. This is why every table is written
        /// with its dbo prefix, and the referenced columns cannot be altered or dropped while the
        /// view exists.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // ds.CurrentValue is one of the grouping columns. Two open settings of the matched
            // type with different values therefore split one alarm into two rows. Two such
            // settings with equal values fold into one row, with Count 2. Count is the number of
            // joined rows folded into each group.
            migrationBuilder.Sql(SqlUpdateCurrentAlarmsView);
            // Unlike the other two views, vwCircuitDetails has no RegistrationStatus filter, so
            // circuits in any registration state appear in it as long as their joins match.
            migrationBuilder.Sql(SqlUpdateCircuitDetailView);
            // Thanks to the IF EXISTS guard, the drop is skipped on a database where the view was
            // never created. The CREATE then runs in its own batch after the GO.
            migrationBuilder.Sql(SqlUpdatePanelCircuitsView);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
        }

        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // A MaxIdentifierLength of 128 matches SQL Server's limit on identifier names.
            // Generated names for keys, indexes and constraints are kept within that length.
            modelBuilder
                .HasAnnotation("ProductVersion", "8.0.4")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // Makes IDENTITY the default value-generation strategy for integer keys across the
            // model. The per-property UseIdentityColumn calls below set the same strategy on each
            // bigint or int key.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);

            // Alarm has a bigint identity key and three single-column indexes, for lookups by
            // state, by type and by ExternalId. No relationship is declared for it, so ExternalId,
            // a string of up to 16 characters, is matched to devices by value only.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.AlarmEF", b =>
                {
                    b.Property<long>("AlarmId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("AlarmId"));

                    b.Property<string>("AlarmState")
                        .HasColumnType("nvarchar(48)");

                    b.Property<string>("AlarmType")
                        .HasColumnType("nvarchar(48)");

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    // DeviceIndex is a tinyint, so it holds 0 to 255. The same range applies to
                    // DeviceIndex in LiveAlarm, LiveReading, DeviceSetting, Reading and
                    // ReadingHistory.
                    b.Property<byte>("DeviceIndex")
                        .HasColumnType("tinyint");

                    b.Property<DateTimeOffset>("EventDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("ExternalId")
                        .HasColumnType("nvarchar(16)");

                    b.HasKey("AlarmId");

                    b.HasIndex(new[] { "AlarmState" })
                        .HasDatabaseName("IX_Alarm_AlarmState");

                    b.HasIndex(new[] { "AlarmType" })
                        .HasDatabaseName("IX_Alarm_AlarmType");

                    b.HasIndex(new[] { "ExternalId" })
                        .HasDatabaseName("IX_Alarm_ExternalId");

                    b.ToTable("Alarm", (string)null);
                });

            // Circuit uses a Guid key generated on add rather than an identity. It carries its
            // controller, an optional limiter controller and an optional process tag, whose
            // relationships are declared further down.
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

                    // Discriminator is required and capped at 8 characters. The only value given
                    // for it here is 'Circuit', which is 7 characters long and fits.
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

                    b.Property<Guid?>("LimiterDeviceId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid?>("ProcessTagId")
                        .HasColumnType("uniqueidentifier");

                    // RegistrationStatus is free text of up to 16 characters. vwCurrentAlarms and
                    // vwPanelCircuits keep only rows whose value equals 'Configured'.
                    b.Property<string>("RegistrationStatus")
                        .HasColumnType("nvarchar(16)");

                    b.HasKey("CircuitId");

                    // IX_Circuit_Name and IX_Circuit_ControllerId are plain, non-unique indexes,
                    // so two circuits may share a name. The unnamed indexes on LimiterDeviceId and
                    // ProcessTagId take Entity Framework's default names.
                    b.HasIndex(new[] { "CircuitName" })
                        .HasDatabaseName("IX_Circuit_Name");

                    b.HasIndex(new[] { "ControllerId" })
                        .HasDatabaseName("IX_Circuit_ControllerId");

                    b.HasIndex("LimiterDeviceId");

                    b.HasIndex("ProcessTagId");

                    // Declaring the trigger tells Entity Framework that the table has one.
                    // Together with UseSqlOutputClause set to false below, this makes inserts and
                    // updates on Circuit avoid an OUTPUT clause without INTO, which SQL Server
                    // rejects on a table with triggers.
                    b.ToTable("Circuit", (string)null, t =>
                        {
                            t.HasTrigger("circuit_alarm_report_onCircuitTableNameUpdate");
                        });

                    b.HasDiscriminator<string>("Discriminator").HasValue("Circuit");

                    b
                        .HasAnnotation("SqlServer:UseSqlOutputClause", false);
                });

            // ControllerType is required, while PanelId is nullable. The nullable PanelId is what
            // lets the views fall back to the controller's own id and name when no panel is set.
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

                    // The indexes on NetworkDeviceId and PanelId cover the columns that all three
                    // views use to reach the bridge and the panel from a controller.
                    b.HasIndex(new[] { "Name" })
                        .HasDatabaseName("IX_Controller_Name");

                    b.HasIndex(new[] { "NetworkDeviceId" })
                        .HasDatabaseName("IX_Controller_NetworkDeviceId");

                    b.HasIndex(new[] { "PanelId" })
                        .HasDatabaseName("IX_Controller_PanelId");

                    b.ToTable("Controller", (string)null);
                });

            // DTM maps only its Guid key, generated on add.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.DTMEF", b =>
                {
                    b.Property<Guid>("DtmId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.HasKey("DtmId");

                    b.ToTable("DTM", (string)null);
                });

            // Device is keyed by a bigint identity Id. DeviceId is indexed but not unique, so one
            // DeviceId can have several rows, each bounded by StartDate and a nullable EndDate.
            // The views treat the row with a null EndDate as current. For example, a circuit with
            // one ended row and one open row joins once in vwCircuitDetails.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.DeviceEF", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"));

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

                    // ExternalId and SerialNumber are both required. ExternalId is limited to 16
                    // characters and SerialNumber to 8.
                    b.Property<string>("ExternalId")
                        .IsRequired()
                        .HasColumnType("nvarchar(16)");

                    b.Property<string>("SerialNumber")
                        .IsRequired()
                        .HasColumnType("nvarchar(8)");

                    b.Property<DateTimeOffset>("StartDate")
                        .HasColumnType("datetimeoffset");

                    b.HasKey("Id");

                    b.HasIndex(new[] { "DeviceId" })
                        .HasDatabaseName("IX_Device_DeviceId");

                    b.HasIndex(new[] { "ExternalId" })
                        .HasDatabaseName("IX_Device_ExternalId");

                    // Device also declares a trigger and turns the output clause off, so its saves
                    // follow the same pattern as Circuit.
                    b.ToTable("Device", (string)null, t =>
                        {
                            t.HasTrigger("circuit_alarm_report_onDeviceTableUpdate");
                        });

                    b
                        .HasAnnotation("SqlServer:UseSqlOutputClause", false);
                });

            // DeviceSensorMapping links a device to a sensor at a SensorIndex over a
            // StartDate-to-EndDate span. SensorId must name an existing Sensor, through the
            // relationship declared below, while DeviceId has no declared relationship and is only
            // indexed.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.DeviceSensorMappingEF", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"));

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

                    b.HasIndex(new[] { "DeviceId" })
                        .HasDatabaseName("IX_DeviceSensorMapping_DeviceId");

                    b.HasIndex(new[] { "SensorId" })
                        .HasDatabaseName("IX_DeviceSensorMapping_SensorId");

                    b.ToTable("DeviceSensorMapping", (string)null);
                });

            // Like Device rows, DeviceSetting rows carry a StartDate and a nullable EndDate, and
            // the views read only the rows with a null EndDate. CurrentValue and RequestedValue
            // are strings of up to 1028 characters. Thresholds are therefore stored as text, and
            // vwCurrentAlarms casts CurrentValue to varchar(50) for AlarmThreshold.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.DeviceSettingEF", b =>
                {
                    b.Property<long>("SettingId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("SettingId"));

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

                    b.HasIndex(new[] { "DeviceId" })
                        .HasDatabaseName("IX_DeviceSetting_DeviceId");

                    // The indexes on EndDate and StartDate serve filters by date, such as the
                    // EndDate IS NULL test in the view joins.
                    b.HasIndex(new[] { "EndDate" })
                        .HasDatabaseName("IX_DeviceSetting_EndDate");

                    b.HasIndex(new[] { "StartDate" })
                        .HasDatabaseName("IX_DeviceSetting_StartDate");

                    // The declared trigger and the output-clause switch below follow the same
                    // pattern as Circuit and Device.
                    b.ToTable("DeviceSetting", (string)null, t =>
                        {
                            t.HasTrigger("CheckDeviceSettingUniqueCondition");
                        });

                    b
                        .HasAnnotation("SqlServer:UseSqlOutputClause", false);
                });

            // DeviceStatus stores a status as a text Value of up to 48 characters, keyed by an
            // identity Id. Unlike the other device-linked tables, DeviceId is nullable here, so a
            // row may carry only an ExternalId.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.DeviceStatusEF", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"));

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

            // FirmwareInfo is keyed by an identity Id and also has a separate Guid FirmwareInfoId,
            // which FirmwareUpdateProgress carries too. No relationship is declared between the
            // two, so they are linked by value only. Both hash columns hold text of up to 48
            // characters.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.FirmwareInfoEF", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"));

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

                    b.HasIndex(new[] { "FileName" })
                        .HasDatabaseName("IX_FirmwareInfo_FileName");

                    b.HasIndex(new[] { "FirmwareInfoId" })
                        .HasDatabaseName("IX_FirmwareInfo_FirmwareInfoId");

                    // ToTable is called here without the schema argument, which has the same
                    // effect as passing null: the table lands in the default schema.
                    b.ToTable("FirmwareInfo");
                });

            // Progress is a smallint, so it holds -32768 to 32767, and Status is an int.
            // UpdateStartedDate is required, while UpdateCompletedDate is nullable.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.FirmwareUpdateProgressEF", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"));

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

                    b.HasIndex(new[] { "DeviceId" })
                        .HasDatabaseName("IX_FirmwareUpdateProgress_DeviceId");

                    b.HasIndex(new[] { "FirmwareInfoId" })
                        .HasDatabaseName("IX_FirmwareUpdateProgress_FirmwareInfoId");

                    b.HasIndex(new[] { "VersionNumber" })
                        .HasDatabaseName("IX_FirmwareUpdateProgress_VersionNumber");

                    b.ToTable("FirmwareUpdateProgress");
                });

            // Iso rows hang off a device by DeviceId, which is indexed but has no declared
            // relationship. Each path and name column holds up to 1028 characters.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.IsoEF", b =>
                {
                    b.Property<long>("IsoId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("IsoId"));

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

                    b.HasIndex(new[] { "DeviceId" })
                        .HasDatabaseName("IX_Iso_DeviceId");

                    b.ToTable("Iso", (string)null);
                });

            // vwCurrentAlarms reads LiveAlarm. Its DeviceId is joined there to both Device and
            // Circuit, so an alarm appears in the view only when its device is a circuit. Two
            // triggers are declared for this table, and the output clause is off, as on the other
            // triggered tables.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.LiveAlarmEF", b =>
                {
                    b.Property<long>("LiveAlarmId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("LiveAlarmId"));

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

                    b
                        .HasAnnotation("SqlServer:UseSqlOutputClause", false);
                });

            // Value maps to SQL float, which is a double-precision number. ReadingType and Unit
            // are free text.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.LiveReadingEF", b =>
                {
                    b.Property<long>("LiveReadingId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("LiveReadingId"));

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

            // LiveSystemAlert uses an int identity key, whereas SystemAlert below uses a bigint
            // identity key. Ids here therefore stop at 2147483647.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.LiveSystemAlertEF", b =>
                {
                    b.Property<int>("LiveSystemAlertId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("LiveSystemAlertId"));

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

            // Location Name is required and carries a unique index, so inserting a second location
            // with an existing name fails in the database. TerminateDate is nullable.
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

                    b.HasIndex(new[] { "Name" })
                        .IsUnique();

                    b.ToTable("Location", (string)null);
                });

            // Message keeps its body in Data, as nvarchar(max), together with sender, receiver,
            // subject and sent and received times. No relationships are declared for it.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.MessageEF", b =>
                {
                    b.Property<long>("MessageId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("MessageId"));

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

            // LocationId is nullable here, but all three views inner-join Location through it. A
            // network device without a location therefore hides every circuit of its controllers
            // from those views.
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

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NotesEF", b =>
                {
                    b.Property<long>("NoteId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("NoteId"));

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

                    b.HasIndex(new[] { "DeviceId" })
                        .HasDatabaseName("IX_Notes_DeviceId");

                    b.ToTable("Notes", (string)null);
                });

            // Panel is the root of a table-per-hierarchy mapping. Every panel subtype below is
            // stored in the Panel table and told apart by the required Discriminator column, which
            // holds up to 21 characters.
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

                    // UseTphMappingStrategy keeps the subtypes declared below in this single table
                    // rather than in tables of their own.
                    b.UseTphMappingStrategy();
                });

            // ProcessTag Name is required and unique, as it is for Location. vwCircuitDetails
            // shows this name as ProcessTag.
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

                    b.HasIndex(new[] { "Name" })
                        .IsUnique();

                    b.ToTable("ProcessTag", (string)null);
                });

            // Reading stores ReadingType and Unit as text and ExternalId as a string.
            // ReadingHistory stores the same kinds of field as tinyint and bigint codes, so values
            // cannot be copied column for column between the two tables.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ReadingEF", b =>
                {
                    b.Property<long>("ReadingId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("ReadingId"));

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

            // ReadingHistory has no created or updated columns, only the reading itself and an
            // identity key.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ReadingHistoryEF", b =>
                {
                    b.Property<long>("ReadingId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("ReadingId"));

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

                    // The index orders rows by ExternalId, then ReadingType, then DeviceIndex,
                    // then OccurredAt. A query that fixes the first three and gives a time range
                    // therefore reads one contiguous slice. For example, it could fetch all
                    // readings of one type at index 2 of one device between two times.
                    b.HasIndex(new[] { "ExternalId", "ReadingType", "DeviceIndex", "OccurredAt" })
                        .HasDatabaseName("IX_ReadingHistory_ExternalId_ReadingType_DeviceIndex_OccurredAt");

                    // HasIndex with the same four properties returns the index declared just above
                    // rather than a new one. IncludeProperties then stores ReadingValue and Unit
                    // in that index, so such a query can return values without reading the table.
                    SqlServerIndexBuilderExtensions.IncludeProperties(b.HasIndex(new[] { "ExternalId", "ReadingType", "DeviceIndex", "OccurredAt" }), new[] { "ReadingValue", "Unit" });

                    b.ToTable("ReadingHistory", (string)null);
                });

            // Sensor requires both SensorName and SensorType. Its Guid key is the target of
            // DeviceSensorMapping.SensorId.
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

            // SystemAlert has no last-updated columns, unlike LiveSystemAlert, and uses a bigint
            // identity key.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.SystemAlertEF", b =>
                {
                    b.Property<long>("SystemAlertId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("SystemAlertId"));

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

            // SystemSnapshot is keyed by a Guid generated on add. Icon is nvarchar(max), while
            // Color holds up to 32 characters.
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

            // Each derived panel type declares only its base type and its discriminator value. A
            // Panel row whose Discriminator holds that value loads as that type.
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

            // This subtype adds an ExternalId column. Under table-per-hierarchy that column lives
            // in the Panel table and is null for rows of the other panel types.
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

            // A circuit must have a controller. Restrict means that deleting a controller which
            // still has circuits is refused, rather than deleting the circuits with it.
            // LimiterDevice is a second, optional link to a controller, with no inverse
            // collection, and ProcessTag is optional as well.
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

                    b.Navigation("Controller");

                    b.Navigation("LimiterDevice");

                    b.Navigation("ProcessTag");
                });

            // A controller requires a network device, again with Restrict. The panel link is
            // optional, and its inverse is the panel's Controllers collection.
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

                    b.Navigation("NetworkDevice");

                    b.Navigation("Panel");
                });

            // A mapping row must point to an existing sensor. Restrict blocks deleting a sensor
            // that mappings still reference.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.DeviceSensorMappingEF", b =>
                {
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.SensorEF", "Sensor")
                        .WithMany()
                        .HasForeignKey("SensorId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.Navigation("Sensor");
                });

            // The network device's link to a location is optional. No delete behavior is set for
            // it, so Entity Framework's default for optional relationships applies.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NetworkDeviceEF", b =>
                {
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.LocationEF", "Location")
                        .WithMany()
                        .HasForeignKey("LocationId");

                    b.Navigation("Location");
                });

            // A panel may name a network device, but need not. There is no inverse collection on
            // the network device side.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF", b =>
                {
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NetworkDeviceEF", "NetworkDevice")
                        .WithMany()
                        .HasForeignKey("NetworkDeviceId");

                    b.Navigation("NetworkDevice");
                });

            // These later Entity calls add to types that are already configured. They register
            // Circuits and Controllers as the collection ends of the relationships declared above.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", b =>
                {
                    b.Navigation("Circuits");
                });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF", b =>
                {
                    b.Navigation("Controllers");
                });
#pragma warning restore 612, 618
        }
    }
}
