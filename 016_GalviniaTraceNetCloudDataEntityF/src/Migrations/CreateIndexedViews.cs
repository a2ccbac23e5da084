/*
 * Defines a SQL Server migration that replaces six reporting views and three supporting
 * nonclustered indexes, and records the EF Core model snapshot that later migrations are compared
 * against. Up first runs Down, so each view and index is dropped if present, then recreates them
 * from the string constants, creating base views before the views that select from them. Down
 * drops them in reverse dependency order, because the views are schema-bound and vwCircuitDetails
 * and vwPanelCircuits read from vwActiveCircuits and vwActiveControllers. The views treat Device,
 * DeviceSensorMapping and DeviceSetting rows with a null EndDate as current, and treat circuits
 * and controllers whose RegistrationStatus is 'Configured' as active. BuildTargetModel only
 * describes entities, keys, indexes and relationships, and the model it builds has no entry for
 * the views.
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
    /// Binds this migration to EFContext, so the EF tools apply it only for that context. The
    /// migration id orders it among the context's other migrations by its leading digits, and it is
    /// the value written to the migrations history table once Up succeeds.
    /// </summary>
    [DbContext(typeof(EFContext))]
    [Migration("20240410005105_CreateIndexedViews")]
    public class CreateIndexedViews : Migration
    {
        /// <summary>
        /// Removes vwActiveSensors and then the DeviceSensorMapping index created with it. Each
        /// statement sits behind an IF EXISTS check, so running this against a database that lacks
        /// either object does nothing instead of failing. The sys.indexes lookup matches by index
        /// name alone, without naming the table. EF Core's SQL Server generator splits the text
        /// into separate batches at the GO lines.
        /// </summary>
        private const string DropActiveSensorsView =
@"
IF EXISTS (SELECT * FROM sys.views WHERE object_id = OBJECT_ID(N'[dbo].[vwActiveSensors]'))
    DROP VIEW [dbo].[vwActiveSensors];
GO

IF EXISTS(SELECT * FROM sys.indexes WHERE Name = 'IX_DeviceSensorMapping_EndDate__SensorId_DeviceId')
	DROP INDEX [IX_DeviceSensorMapping_EndDate__SensorId_DeviceId] ON [dbo].[DeviceSensorMapping]
GO";

        /// <summary>
        /// Same pattern for vwActiveCircuits and its Circuit index. vwCircuitDetails and
        /// vwPanelCircuits are schema-bound and select from vwActiveCircuits, so SQL Server refuses
        /// to drop this view while either of them exists. That is why Down runs this script only
        /// after their drop scripts.
        /// </summary>
        private const string DropActiveCircuitsView =
@"
IF EXISTS (SELECT * FROM sys.views WHERE object_id = OBJECT_ID(N'[dbo].[vwActiveCircuits]'))
    DROP VIEW [dbo].[vwActiveCircuits];
GO

IF EXISTS(SELECT * FROM sys.indexes WHERE Name = 'IX_Circuit_RegistrationStatus__CircuitId_ControllerId')
	DROP INDEX [IX_Circuit_RegistrationStatus__CircuitId_ControllerId] ON [dbo].[Circuit]
GO";

        /// <summary>
        /// Drops only the view, because AddActiveControllersView creates no index. vwCircuitDetails
        /// and vwPanelCircuits are bound to this view, so this script must run after theirs.
        /// </summary>
        private const string DropActiveControllersView =
@"
IF EXISTS (SELECT * FROM sys.views WHERE object_id = OBJECT_ID(N'[dbo].[vwActiveControllers]'))
    DROP VIEW [dbo].[vwActiveControllers];
GO";

        /// <summary>
        /// vwCircuitDetails sits on top of the two active views, and no view in this migration
        /// reads from it, so it can be dropped before them.
        /// </summary>
        private const string DropCircuitDetailsView =
@"
IF EXISTS (SELECT * FROM sys.views WHERE object_id = OBJECT_ID(N'[dbo].[vwCircuitDetails]'))
    DROP VIEW [dbo].[vwCircuitDetails];
GO";

        /// <summary>
        /// Pairs with AddCurrentSettingsView despite the different constant name. It removes
        /// vwCurrentSettings and the composite EndDate, DeviceIndex index on DeviceSetting. That
        /// index name differs from IX_DeviceSetting_EndDate, which the model snapshot declares, so
        /// dropping this one leaves the model's index in place.
        /// </summary>
        private const string DropCircuitSettingsView =
@"
IF EXISTS (SELECT * FROM sys.views WHERE object_id = OBJECT_ID(N'[dbo].[vwCurrentSettings]'))
    DROP VIEW [dbo].[vwCurrentSettings];
GO

IF EXISTS(SELECT * FROM sys.indexes WHERE Name = 'IX_DeviceSetting_EndDate_DeviceIndex')
	DROP INDEX [IX_DeviceSetting_EndDate_DeviceIndex] ON [dbo].[DeviceSetting]
GO";

        /// <summary>
        /// vwPanelCircuits is the other view built on vwActiveCircuits and vwActiveControllers, so
        /// Down drops it first of all.
        /// </summary>
        private const string DropPanelCircuitsView =
@"
IF EXISTS (SELECT * FROM sys.views WHERE object_id = OBJECT_ID(N'[dbo].[vwPanelCircuits]'))
    DROP VIEW [dbo].[vwPanelCircuits];
GO";

        /// <summary>
        /// Creates an index keyed on DeviceSensorMapping.EndDate that also stores SensorId and
        /// DeviceId at its leaf level, so the view's EndDate IS NULL filter and its SensorId join
        /// can be answered from the index alone. The view lists each sensor that has a current
        /// Device row (DeviceId equal to SensorId) and a current mapping, and reports the mapped
        /// DeviceId as CircuitId. DISTINCT collapses identical rows, for example two open mappings
        /// that tie one sensor to the same circuit. A GO must come before CREATE VIEW, because it
        /// has to be the first statement in its batch.
        /// </summary>
        private const string AddActiveSensorsView =
@"
CREATE NONCLUSTERED INDEX IX_DeviceSensorMapping_EndDate__SensorId_DeviceId
ON [dbo].[DeviceSensorMapping] ([EndDate])
INCLUDE ([SensorId],[DeviceId])
GO

CREATE VIEW [dbo].[vwActiveSensors]
WITH SCHEMABINDING
AS
SELECT DISTINCT sensorDevice.ExternalId AS DeviceAddress, sensor.SensorId, sensor.SensorName, dsm.DeviceId AS CircuitId, sensorDevice.CreatedDate
FROM dbo.Sensor sensor
    JOIN dbo.Device sensorDevice ON sensorDevice.DeviceId = sensor.SensorId AND sensorDevice.EndDate IS NULL
	JOIN dbo.DeviceSensorMapping dsm ON sensor.SensorId = dsm.SensorId AND dsm.EndDate IS NULL
GO";

        /// <summary>
        /// Indexes Circuit on RegistrationStatus and includes CircuitId and ControllerId, the
        /// columns that the view's WHERE filter and join use. The view returns configured circuits
        /// joined to the Device row whose DeviceId equals the CircuitId and whose EndDate is null.
        /// A configured circuit without such a row is left out, and a circuit with two open Device
        /// rows appears once per row. ExternalId and StartDate come from the device row; the
        /// remaining columns come from Circuit, including the inheritance Discriminator.
        /// </summary>
        private const string AddActiveCircuitsView =
@"
CREATE NONCLUSTERED INDEX IX_Circuit_RegistrationStatus__CircuitId_ControllerId
ON [dbo].[Circuit] ([RegistrationStatus])
INCLUDE ([CircuitId],[ControllerId])
GO

CREATE VIEW [dbo].[vwActiveCircuits]
WITH SCHEMABINDING
AS
SELECT
     circuit.[CircuitId]
    ,circuitDevice.ExternalId
    ,circuit.[CircuitName]
    ,circuit.[ControllerId]
    ,circuit.[LimiterDeviceId]
    ,circuit.[CreatedBy]
    ,circuit.[CreatedDate]
    ,circuit.[RegistrationStatus]
    ,circuit.[ProcessTagId]
    ,circuit.[IsAvailable]
    ,circuitDevice.StartDate
    ,circuit.[LastUpdatedBy]
    ,circuit.[LastUpdatedDate]
    ,circuit.[Discriminator]
    ,circuit.[CircuitNumber]
FROM
    dbo.Circuit circuit
    JOIN dbo.Device circuitDevice ON CircuitId = circuitDevice.DeviceId AND circuitDevice.EndDate IS NULL 
WHERE circuit.RegistrationStatus = 'Configured'
GO";

        /// <summary>
        /// Builds the controller counterpart of vwActiveCircuits: controllers whose
        /// RegistrationStatus is 'Configured' and that have a Device row with DeviceId equal to
        /// ControllerId and a null EndDate. No index is created for Controller here. WITH
        /// SCHEMABINDING ties the view to the referenced tables, so their selected columns cannot
        /// be altered or dropped while the view exists, and every object must be named with its dbo
        /// schema.
        /// </summary>
        private const string AddActiveControllersView =
@"
CREATE VIEW [dbo].[vwActiveControllers]
WITH SCHEMABINDING
AS
SELECT
	   controller.[ControllerId]
	  ,controllerDevice.[ExternalId]
      ,controller.[Name]
      ,controller.[PanelId]
      ,controller.[NetworkDeviceId]
      ,controller.[ControllerType]
      ,controller.[ControllerSubType]
	  ,controllerDevice.StartDate
      ,controller.[CreatedBy]
      ,controller.[CreatedDate]
      ,controller.[RegistrationStatus]
      ,controller.[IsAvailable]
      ,controller.[LastUpdatedBy]
      ,controller.[LastUpdatedDate]
FROM
    dbo.Controller controller
    JOIN dbo.Device controllerDevice ON ControllerId = controllerDevice.DeviceId AND controllerDevice.EndDate IS NULL 
WHERE controller.RegistrationStatus = 'Configured'
GO";

        /// <summary>
        /// Joins each active circuit to its active controller, to that controller's network device
        /// (exposed as the bridge) and to the bridge's location. Any inner-join miss removes the
        /// circuit, for example when the controller is not configured or the bridge has no matching
        /// Location. The panel join is a LEFT JOIN, and ISNULL substitutes the controller when
        /// there is no panel: a controller with a null PanelId yields PanelId equal to its
        /// ControllerId and PanelName equal to its Name. Because it reads both active views, it
        /// must be created after them.
        /// </summary>
        private const string AddCircuitDetailsView =
@"
CREATE VIEW [dbo].[vwCircuitDetails]
WITH SCHEMABINDING
AS
SELECT
    circuit.CircuitId,
    circuit.ExternalId,
	circuit.ProcessTagId,
    circuit.CircuitName,
    circuit.CircuitNumber,
    circuit.IsAvailable,
	circuit.CreatedDate,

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
    dbo.vwActiveCircuits circuit
	JOIN dbo.vwActiveControllers controller ON controller.ControllerId = circuit.ControllerId
    LEFT JOIN dbo.Panel panel ON panel.PanelId = controller.PanelId
	JOIN dbo.NetworkDevice bridge ON bridge.NetworkDeviceId = controller.NetworkDeviceId
	JOIN dbo.[Location] [location] ON [location].LocationId = bridge.LocationId
GO";

        /// <summary>
        /// Indexes DeviceSetting on EndDate and then DeviceIndex, the leading column matching the
        /// view's EndDate IS NULL filter. The view numbers the open settings with ROW_NUMBER within
        /// each DeviceId, SettingType and DeviceIndex, newest StartDate first, and keeps row 1.
        /// Example: two open rows for one device, type and index that start at 10:00 and 11:00 get
        /// numbers 2 and 1, so only the 11:00 row is returned. When StartDates tie, the ORDER BY
        /// does not decide which row comes first. EndDate is null in every returned row.
        /// </summary>
        private const string AddCurrentSettingsView =
@"
CREATE NONCLUSTERED INDEX IX_DeviceSetting_EndDate_DeviceIndex
ON [dbo].[DeviceSetting] ([EndDate],[DeviceIndex])
GO

CREATE VIEW [dbo].[vwCurrentSettings]
WITH SCHEMABINDING
AS
WITH RankedSettings AS (
    SELECT 
        SettingId,
        DeviceId,
        SettingType,
        SettingUnit,
        CurrentValue,
        RequestedValue,
        StartDate,
        EndDate,
        CreatedBy,
        CreatedDate,
        LastUpdatedBy,
        LastUpdatedDate,
        DeviceIndex,
        ROW_NUMBER() OVER (PARTITION BY DeviceId, SettingType, DeviceIndex ORDER BY StartDate DESC) AS Rank
    FROM 
        dbo.DeviceSetting
    WHERE 
        EndDate IS NULL
)
SELECT 
    SettingId,
    DeviceId,
    SettingType,
    SettingUnit,
    CurrentValue,
    RequestedValue,
    StartDate,
    EndDate,
    CreatedBy,
    CreatedDate,
    LastUpdatedBy,
    LastUpdatedDate,
    DeviceIndex
FROM 
    RankedSettings
WHERE 
    Rank = 1;
GO";

        /// <summary>
        /// Flattens bridge, panel, controller and circuit into one row per active circuit, using
        /// the same ISNULL fallback that lets a controller with no panel stand in as its own panel.
        /// The Location join contributes no columns, but because it is an inner join, circuits
        /// whose bridge has a null or unmatched LocationId drop out. CircuitExternalId is the
        /// device ExternalId carried through vwActiveCircuits. Both active views must exist before
        /// this one is created.
        /// </summary>
        private const string AddPanelCircuitsView =
@"
CREATE VIEW [dbo].[vwPanelCircuits]
WITH SCHEMABINDING
AS
SELECT
	bridge.NetworkDeviceId AS BridgeId, bridge.[Name] AS BridgeName,
	ISNULL(panel.PanelId, controller.ControllerId) AS PanelId, ISNULL(panel.Name, controller.Name) AS PanelName,
	controller.ControllerId, controller.[Name] AS ControllerName,
	circuit.CircuitId, circuit.ExternalId AS CircuitExternalId, circuit.ProcessTagId, circuit.CircuitName, circuit.CircuitNumber, circuit.IsAvailable
FROM
	dbo.vwActiveCircuits circuit
	JOIN dbo.vwActiveControllers controller ON controller.ControllerId = circuit.ControllerId
	JOIN dbo.NetworkDevice AS bridge ON bridge.NetworkDeviceId = controller.NetworkDeviceId
	JOIN dbo.Location AS loc ON loc.LocationId = bridge.LocationId
	LEFT JOIN dbo.Panel AS panel ON panel.PanelId = controller.PanelId
GO";

        /// <summary>
        /// Applies the migration entirely through raw SQL: the drops run first, then the six create
        /// scripts. None of these objects appear in the model built by BuildTargetModel, so EF's
        /// model diffing never generates changes for them.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Running the drops first lets Up succeed on a database that already holds any of
            // these views or indexes, where a plain CREATE would fail on the duplicate name. On a
            // fresh database every IF EXISTS is false and nothing is dropped.
            Down(migrationBuilder);
            // The sensors view and its index reference no other view, so their position in this
            // sequence is not forced.
            migrationBuilder.Sql(AddActiveSensorsView);
            // vwActiveCircuits and vwActiveControllers must exist before the two views that select
            // from them, because a schema-bound view cannot reference an object that is not there
            // yet.
            migrationBuilder.Sql(AddActiveCircuitsView);
            migrationBuilder.Sql(AddActiveControllersView);
            // Reads from both active views, which are created just above.
            migrationBuilder.Sql(AddCircuitDetailsView);
            // Depends only on the DeviceSetting table, so no view dependency fixes its place in
            // the sequence.
            migrationBuilder.Sql(AddCurrentSettingsView);
            // The second view built on the active views comes last, so both of its base views are
            // already in place.
            migrationBuilder.Sql(AddPanelCircuitsView);
        }

        /// <summary>
        /// Reverts the migration by dropping every view and its index, dependents before the views
        /// they read. Each script checks for existence first, so Down also completes when some
        /// objects are already gone, which is what lets Up call it unconditionally.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // vwPanelCircuits and vwCircuitDetails are schema-bound to vwActiveCircuits and
            // vwActiveControllers, so they are removed first. Reversing this order would make the
            // later DROP VIEW statements fail.
            migrationBuilder.Sql(DropPanelCircuitsView);
            migrationBuilder.Sql(DropCircuitSettingsView);
            migrationBuilder.Sql(DropCircuitDetailsView);
            // These two base views can be dropped only now that no schema-bound view references
            // them.
            migrationBuilder.Sql(DropActiveControllersView);
            migrationBuilder.Sql(DropActiveCircuitsView);
            // vwActiveSensors has no dependents, so it could be dropped at any point; here it goes
            // last, together with its DeviceSensorMapping index.
            migrationBuilder.Sql(DropActiveSensorsView);
        }

        /// <summary>
        /// Records the full EF Core model as it stands after this migration; the tools compare it
        /// with the current model to work out what the next migration must change. Entities are
        /// named by string, properties list their exact SQL column types, and relationships are
        /// declared in separate blocks after all entity types exist.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // 128 is SQL Server's limit on identifier length, which EF applies when it generates
            // names such as those of keys and indexes.
            modelBuilder.HasAnnotation("ProductVersion", "7.0.11")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // Makes IDENTITY the default value-generation strategy for integer keys across the
            // model. The per-property UseIdentityColumn calls below mark each bigint key
            // explicitly.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);

            // Alarm rows are keyed by a database-generated bigint. AlarmState, AlarmType and
            // ExternalId each get a single-column index with an explicit name, and DeviceIndex is
            // a tinyint, so it holds 0 to 255.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.AlarmEF", b =>
                {
                    b.Property<long>("AlarmId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint");

                    // With IDENTITY on AlarmId, SQL Server assigns the key on insert, so EF sends
                    // new rows without it and reads the generated value back.
                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("AlarmId"));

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

                    b.HasKey("AlarmId");

                    b.HasIndex("AlarmState")
                        .HasDatabaseName("IX_Alarm_AlarmState");

                    b.HasIndex("AlarmType")
                        .HasDatabaseName("IX_Alarm_AlarmType");

                    b.HasIndex("ExternalId")
                        .HasDatabaseName("IX_Alarm_ExternalId");

                    b.ToTable("Alarm", (string)null);
                });

            // Circuit has a Guid key generated on add, a required ControllerId, and optional
            // LimiterDeviceId and ProcessTagId, whose relationships are declared further down.
            // CircuitName and ControllerId have explicitly named indexes; the two optional foreign
            // keys get indexes with EF's default names.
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

                    // Required because CircuitEF is mapped with a discriminator column;
                    // vwActiveCircuits passes this column through unchanged.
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

                    // Holds the status compared against 'Configured' in vwActiveCircuits; rows
                    // with any other value, or null, are left out of every circuit view.
                    b.Property<string>("RegistrationStatus")
                        .HasColumnType("nvarchar(16)");

                    b.HasKey("CircuitId");

                    b.HasIndex("CircuitName")
                        .HasDatabaseName("IX_Circuit_Name");

                    b.HasIndex("ControllerId")
                        .HasDatabaseName("IX_Circuit_ControllerId");

                    b.HasIndex("LimiterDeviceId");

                    b.HasIndex("ProcessTagId");

                    // Declaring the trigger tells EF Core the table has one, so EF saves changes
                    // without a bare OUTPUT clause, which SQL Server rejects on tables with
                    // enabled triggers.
                    b.ToTable("Circuit", (string)null, t =>
                        {
                            t.HasTrigger("circuit_alarm_report_onCircuitTableNameUpdate");
                        });

                    // Rows of plain CircuitEF get the discriminator value 'Circuit'; no derived
                    // circuit type appears in this model.
                    b.HasDiscriminator<string>("Discriminator").HasValue("Circuit");
                });

            // Controller has a Guid key, a required ControllerType and NetworkDeviceId, and an
            // optional PanelId. The views join on NetworkDeviceId and PanelId, and each of these
            // columns has a named index here, as does Name.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", b =>
                {
                    b.Property<Guid>("ControllerId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("ControllerSubType")
                        .HasColumnType("nvarchar(32)");

                    // Required, so inserting a controller without a type fails at the database.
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

                    // Nullable, which is why the views LEFT JOIN Panel and fall back to the
                    // controller's own id and name when this is null.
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

            // DTM has only its Guid key and no other columns.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.DTMEF", b =>
                {
                    b.Property<Guid>("DtmId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.HasKey("DtmId");

                    b.ToTable("DTM", (string)null);
                });

            // Device rows carry their own bigint identity key, separate from the Guid DeviceId, so
            // one DeviceId can have several rows, each spanning StartDate to EndDate. The views
            // treat the row with a null EndDate as current and join circuits, controllers and
            // sensors to it by their own id.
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

                    // Not unique; the named index on DeviceId serves the joins the views make from
                    // circuit, controller and sensor ids.
                    b.Property<Guid>("DeviceId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("DeviceType")
                        .HasColumnType("nvarchar(32)");

                    // Null marks the current row for a DeviceId; every Device join in the views
                    // adds EndDate IS NULL.
                    b.Property<DateTimeOffset?>("EndDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("ExternalId")
                        .IsRequired()
                        .HasColumnType("nvarchar(16)");

                    // Required and at most 8 characters; ExternalId above is required as well,
                    // with up to 16 characters.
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

                    // Declared so that EF avoids the OUTPUT clause when saving Device rows, as for
                    // Circuit.
                    b.ToTable("Device", (string)null, t =>
                        {
                            t.HasTrigger("circuit_alarm_report_onDeviceTableUpdate");
                        });
                });

            // Links a sensor to a device over a StartDate to EndDate span. vwActiveSensors uses
            // only rows whose EndDate is null and reports their DeviceId as the sensor's circuit.
            // SensorId is a required foreign key to Sensor, configured below; DeviceId has no
            // relationship in this model.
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

                    // Null means the mapping is current; the raw SQL adds an EndDate index with
                    // SensorId and DeviceId included for that filter.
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

            // Setting history per device: each row holds requested and current values for one
            // SettingType and DeviceIndex over a StartDate to EndDate span. vwCurrentSettings
            // picks the newest open row for each DeviceId, SettingType and DeviceIndex.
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

                    // A tinyint, so the range is 0 to 255; it is part of the partition key in
                    // vwCurrentSettings, so settings for different indexes of one device are
                    // ranked separately.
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

                    // This model-level index is separate from
                    // IX_DeviceSetting_EndDate_DeviceIndex, which the raw SQL creates and drops
                    // and which EF does not track.
                    b.HasIndex("EndDate")
                        .HasDatabaseName("IX_DeviceSetting_EndDate");

                    b.HasIndex("StartDate")
                        .HasDatabaseName("IX_DeviceSetting_StartDate");

                    // Declared so that EF avoids the OUTPUT clause when saving DeviceSetting rows.
                    b.ToTable("DeviceSetting", (string)null, t =>
                        {
                            t.HasTrigger("CheckDeviceSettingUniqueCondition");
                        });
                });

            // Status samples with a bigint identity key and a nullable DeviceId; the table has no
            // secondary indexes and takes part in no relationship.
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

            // Firmware file metadata with a bigint identity key and a separate Guid FirmwareInfoId
            // that has its own named index, as does FileName.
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

                    // 48 characters leave room for hex-encoded MD5 (32 characters) and SHA-1 (40
                    // characters) digests.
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

            // Tracks a firmware update on a device. DeviceId and FirmwareInfoId are plain indexed
            // columns with no configured relationship, so nothing at the database ties them to
            // existing rows. UpdateStartedDate is required, while UpdateCompletedDate is nullable.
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

                    // A smallint, so values range from -32768 to 32767.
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

            // Stores file paths and a name for an Iso record per DeviceId, with an index on
            // DeviceId and no relationship to Device.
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

                    b.HasIndex("DeviceId")
                        .HasDatabaseName("IX_Iso_DeviceId");

                    b.ToTable("Iso", (string)null);
                });

            // Live alarms have triggers for both insert and update; declaring both keeps EF from
            // using OUTPUT when it inserts or updates rows here.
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
                });

            // Per-device readings with a float Value, which maps to a C# double. Unlike Reading,
            // rows identify the device by a Guid DeviceId rather than by ExternalId.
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

            // Location rows have a Guid key and a required Name, and the unnamed unique index on
            // Name rejects a second location with the same name.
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

            // Message rows store sender, receiver, timestamps and an unbounded Data text under a
            // bigint identity key, with no indexes beyond the key.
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

            // NetworkDevice is what the views expose as the bridge: controllers point to it
            // through a required NetworkDeviceId, and it points to an optional Location.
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

                    // Nullable, yet vwCircuitDetails and vwPanelCircuits inner-join Location on
                    // it, so a bridge with no location hides all its circuits from those views.
                    b.Property<Guid?>("LocationId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("Name")
                        .HasColumnType("nvarchar(1028)");

                    b.HasKey("NetworkDeviceId");

                    b.HasIndex("LocationId");

                    b.ToTable("NetworkDevice", (string)null);
                });

            // Free-text notes per DeviceId, indexed on DeviceId, with no relationship configured.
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

                    b.HasIndex("DeviceId")
                        .HasDatabaseName("IX_Notes_DeviceId");

                    b.ToTable("Notes", (string)null);
                });

            // Panel is the base of a table-per-hierarchy mapping: every panel type shares the
            // Panel table, and the Discriminator column records which type a row is, with 'Panel'
            // for the base type itself.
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

                    // Optional link to a network device; its relationship is declared in the panel
                    // relationship block below.
                    b.Property<Guid?>("NetworkDeviceId")
                        .HasColumnType("uniqueidentifier");

                    b.HasKey("PanelId");

                    b.HasIndex("NetworkDeviceId");

                    b.ToTable("Panel", (string)null);

                    b.HasDiscriminator<string>("Discriminator").HasValue("Panel");

                    // TPH is EF's default strategy for a hierarchy; this call states it explicitly
                    // in the snapshot.
                    b.UseTphMappingStrategy();
                });

            // ProcessTag has a required Name that the unique index keeps distinct across rows;
            // circuits refer to it through an optional ProcessTagId.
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

            // Reading rows identify devices by an nvarchar ExternalId and store ReadingType and
            // Unit as text, with a float Value.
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

            // ReadingHistory stores ExternalId as a bigint and ReadingType and Unit as tinyint
            // codes, unlike Reading, which holds them as strings.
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

                    // Composite index ordered ExternalId, ReadingType, DeviceIndex, OccurredAt:
                    // equality filters on the first three can seek directly, and OccurredAt,
                    // placed last, supports a time range within that prefix.
                    b.HasIndex("ExternalId", "ReadingType", "DeviceIndex", "OccurredAt")
                        .HasDatabaseName("IX_ReadingHistory_ExternalId_ReadingType_DeviceIndex_OccurredAt");

                    // INCLUDE adds ReadingValue and Unit to the index leaf rows, so a query that
                    // needs only these and the key columns can be answered from the index alone.
                    // HasIndex with the same columns returns the index configured just above
                    // rather than creating a second one.
                    SqlServerIndexBuilderExtensions.IncludeProperties(b.HasIndex("ExternalId", "ReadingType", "DeviceIndex", "OccurredAt"), "ReadingValue", "Unit");

                    b.ToTable("ReadingHistory", (string)null);
                });

            // Sensor has a Guid key and a required name and type. vwActiveSensors joins it to the
            // Device row whose DeviceId equals SensorId.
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

                    // Sized nvarchar(32), while Circuit and Controller use nvarchar(16) for the
                    // same column name.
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

            // Named, timestamped snapshots with a colour and an unbounded Icon text, keyed by a
            // Guid generated on add.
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

            // Each derived panel type adds only its discriminator value, so its rows live in the
            // Panel table marked with that string.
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

                    // GenesisPanel adds ExternalId, which in the shared Panel table is null for
                    // every other panel type.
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

            // Relationships are declared after every entity type exists, so each HasOne can name
            // its target type.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.CircuitEF", b =>
                {
                    // A required relationship with Restrict: deleting a controller that still has
                    // circuits fails instead of cascading to them. Circuits is the inverse
                    // collection on ControllerEF.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", "Controller")
                        .WithMany("Circuits")
                        .HasForeignKey("ControllerId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    // LimiterDevice points at another ControllerEF, with an optional key and no
                    // inverse navigation; no OnDelete is set, so EF's default for optional
                    // relationships applies.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", "LimiterDevice")
                        .WithMany()
                        .HasForeignKey("LimiterDeviceId");

                    // Optional link to a process tag, with no collection on the ProcessTag side.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ProcessTagEF", "ProcessTag")
                        .WithMany()
                        .HasForeignKey("ProcessTagId");

                    b.Navigation("Controller");

                    b.Navigation("LimiterDevice");

                    b.Navigation("ProcessTag");
                });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", b =>
                {
                    // Every controller needs a NetworkDevice, and Restrict stops a network device
                    // from being deleted while controllers still reference it.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NetworkDeviceEF", "NetworkDevice")
                        .WithMany()
                        .HasForeignKey("NetworkDeviceId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    // Optional panel, whose Controllers collection is the inverse navigation.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF", "Panel")
                        .WithMany("Controllers")
                        .HasForeignKey("PanelId");

                    b.Navigation("NetworkDevice");

                    b.Navigation("Panel");
                });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.DeviceSensorMappingEF", b =>
                {
                    // Restrict stops a sensor from being deleted while mapping rows still refer to
                    // it.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.SensorEF", "Sensor")
                        .WithMany()
                        .HasForeignKey("SensorId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.Navigation("Sensor");
                });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NetworkDeviceEF", b =>
                {
                    // Optional Location link, matching the nullable LocationId on NetworkDevice.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.LocationEF", "Location")
                        .WithMany()
                        .HasForeignKey("LocationId");

                    b.Navigation("Location");
                });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF", b =>
                {
                    // A panel's link to a NetworkDevice is optional and independent of the
                    // required link from its controllers to a network device.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NetworkDeviceEF", "NetworkDevice")
                        .WithMany()
                        .HasForeignKey("NetworkDeviceId");

                    b.Navigation("NetworkDevice");
                });

            // The inverse collection navigations are registered last, after the relationships that
            // back them are defined.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", b =>
                {
                    b.Navigation("Circuits");
                });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF", b =>
                {
                    b.Navigation("Controllers");
                });
        }
    }
}
