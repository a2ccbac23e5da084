/*
 * Rewrites existing HTC data between two shapes as an Entity Framework Core migration that changes
 * rows but not schema, and records the model that results. Up turns each active controller that
 * has active HTC circuits into an NGC40 panel, and each of those circuits into its own new
 * controller holding one new circuit. Down folds each NGC40 panel back into a single new
 * controller of type 'NGC40' holding new circuits. Both scripts follow the same order. They build
 * a denormalized table variable, end-date and mark the old rows 'Removed', insert new Device,
 * Panel, Controller, Circuit and DeviceSetting rows, then re-point settings, live alarms and live
 * readings from old circuit ids to the new ones. BuildTargetModel only describes the model state
 * after this migration and issues no commands.
 */
#nullable disable

using System;
using Microsoft.EntityFrameworkCore.Migrations;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Migrations
{
    using Microsoft.EntityFrameworkCore;
    using Microsoft.EntityFrameworkCore.Infrastructure;
    using Galvinia.TraceNetCloud.Data.EntityFramework;

    /// <summary>
    /// The DbContext attribute binds this migration to EFContext. The Migration id is what EF Core
    /// sorts by to place it in the migration history, and what it records in the history table once
    /// applied, so changing the id makes the migration look unapplied.
    /// </summary>
    [DbContext(typeof(EFContext))]
    [Migration("20220707234353_Ngc40DataMigration")]
    public class Ngc40DataMigration : Migration
    {
        #region SQL

        private const string sql_up = @"
-- Create new Panel IDs, mapped to existing active NGC40 Controllers
	DECLARE @PanelToControllerMapping TABLE (PanelId uniqueidentifier, ControllerId uniqueidentifier)
	INSERT INTO @PanelToControllerMapping
	SELECT NEWID(), ControllerId
	FROM (
		SELECT DISTINCT controller.ControllerId
		FROM Circuit circuit
			JOIN Device circuitDevice ON circuitDevice.DeviceId = circuit.CircuitId AND circuitDevice.EndDate IS NULL
			JOIN Controller controller ON controller.ControllerId = circuit.ControllerId
			JOIN Device controllerDevice ON controllerDevice.DeviceId = controller.ControllerId AND controllerDevice.EndDate IS NULL
		WHERE
			circuitDevice.DeviceType = 'HTC'
	) controllerIds
--


-- Denormalized NGC40 records
	DECLARE @NGC40Data TABLE (
		NetworkDeviceId uniqueidentifier,
		PanelId uniqueidentifier,
		PanelName nvarchar(1028),
		PanelDiscriminator nvarchar(max),
		ControllerId uniqueidentifier,
		ControllerName nvarchar(1028),
		ControllerType nvarchar(32),
		ControllerSubType nvarchar(32),
		ControllerStartDate datetimeoffset,
		OldCircuitId uniqueidentifier,
		CircuitId uniqueidentifier,
		CircuitName nvarchar(1028),
		CircuitDeviceType nvarchar(32),
		CircuitStartDate datetimeoffset,
		ProcessTagId uniqueidentifier,
		RegistrationStatus nvarchar(16),
		IsAvailable bit,
		SerialNumber nvarchar(8),
		CircuitExternalId nvarchar(16),
		ControllerExternalId nvarchar(16),
		ModbusAddressHex nvarchar(2),
		ModbusAddressDecimal int,
		SlotNumberHex nvarchar(2),
		SlotNumberDecimal int,
		CreatedBy nvarchar(16),
		CreatedDate datetimeoffset
	)
	INSERT INTO @NGC40Data
	SELECT controller.NetworkDeviceId
		, map.PanelId, controller.[Name] AS PanelName, 'NGC40Panel' AS PanelDiscriminator
		, NEWID() AS ControllerId, circuit.CircuitName AS ControllerName, circuitDevice.DeviceType AS ControllerType, '' AS ControllerSubType, controllerDevice.StartDate AS ControllerStartDate
		, circuit.CircuitId AS OldCircuitId, NEWID() AS CircuitId,	circuit.CircuitName, 'Circuit' AS CircuitDeviceType, circuitDevice.StartDate AS CircuitStartDate, ProcessTagId
		, 'Configured' AS RegistrationStatus, 1 AS IsAvailable
		, circuitDevice.SerialNumber, circuitDevice.ExternalId AS CircuitExternalId, controllerDevice.ExternalId AS ControllerExternalId
		, SUBSTRING(circuitDevice.ExternalId, 13, 2) AS ModbusAddressHex, CONVERT(int, CONVERT (varbinary(8), '0x' + SUBSTRING(circuitDevice.ExternalId, 13, 2), 1)) AS ModbusAddressDecimal
		, SUBSTRING(circuitDevice.ExternalId, 15, 2) AS SlotNumberHex, CONVERT(int, CONVERT (varbinary(8), '0x' + SUBSTRING(circuitDevice.ExternalId, 15, 2), 1)) AS SlotNumberDecimal
		, 'Migration' AS CreatedBy, GETUTCDATE() AS CreatedDate
	FROM Circuit circuit
		JOIN Device circuitDevice ON circuitDevice.DeviceId = circuit.CircuitId AND circuitDevice.EndDate IS NULL
		JOIN Controller controller ON controller.ControllerId = circuit.ControllerId
		JOIN Device controllerDevice ON controllerDevice.DeviceId = controller.ControllerId AND controllerDevice.EndDate IS NULL
		JOIN @PanelToControllerMapping map ON map.ControllerId = controller.ControllerId
	WHERE
		circuitDevice.DeviceType = 'HTC'

--

-- Deprecate old records
	DECLARE @OldHtcIds TABLE(OldDeviceId uniqueidentifier)

	;WITH HtcCircuits AS (
		SELECT controller.ControllerId, circuit.CircuitId
		FROM Circuit circuit
			JOIN Device circuitDevice ON circuitDevice.DeviceId = circuit.CircuitId AND circuitDevice.EndDate IS NULL
			JOIN Controller controller ON controller.ControllerId = circuit.ControllerId
			JOIN Device controllerDevice ON controllerDevice.DeviceId = controller.ControllerId AND controllerDevice.EndDate IS NULL
			JOIN @NGC40Data newData ON newData.CircuitName = circuit.CircuitName
		WHERE
			circuitDevice.DeviceType = 'HTC'
	)
	INSERT INTO @OldHtcIds
	SELECT DISTINCT ControllerId FROM HtcCircuits
	UNION
	SELECT DISTINCT CircuitId FROM HtcCircuits

	UPDATE Device
	SET	EndDate = GETUTCDATE()
	WHERE DeviceId IN (SELECT OldDeviceId FROM @OldHtcIds)
	
	UPDATE Controller
	SET	RegistrationStatus = 'Removed'
	WHERE ControllerId IN (SELECT OldDeviceId FROM @OldHtcIds)

	UPDATE Circuit
	SET	RegistrationStatus = 'Removed'
	WHERE CircuitId IN (SELECT OldDeviceId FROM @OldHtcIds)
--

-- Insert new records

	-- Device
		INSERT INTO Device
		SELECT DISTINCT
			ControllerId AS DeviceId, ControllerExternalId AS ExternalId, SerialNumber, ControllerType AS DeviceType, ControllerStartDate AS StartDate, NULL AS EndDate, CreatedBy, CreatedDate
		FROM @NGC40Data
		  UNION
		SELECT DISTINCT
			CircuitId AS DeviceId, CircuitExternalId AS ExternalId, SerialNumber, CircuitDeviceType AS DeviceType, CircuitStartDate AS StartDate, NULL AS EndDate, CreatedBy, CreatedDate
		FROM @NGC40Data
	--

	-- Panel
		INSERT INTO Panel
		SELECT DISTINCT PanelId, PanelName AS [Name], CreatedBy, CreatedDate, PanelDiscriminator AS Discriminator, NULL AS ExternalId, NetworkDeviceId
		FROM @NGC40Data
	--

	-- Controller
		INSERT INTO Controller
		SELECT DISTINCT
			ControllerId, ControllerName AS [Name], PanelId, NetworkDeviceId, ControllerType, ControllerSubType, CreatedBy, CreatedDate, RegistrationStatus, IsAvailable, CreatedBy AS LastUpdatedBy, CreatedDate AS LastUpdatedDate
		FROM @NGC40Data
	--

	-- Circuit
		INSERT INTO Circuit
		SELECT DISTINCT
			CircuitId, CircuitName, ControllerId, NULL AS LimiterDeviceId, CreatedBy, CreatedDate, RegistrationStatus, ProcessTagId, IsAvailable, CreatedBy AS LastUpdatedBy, CreatedDate AS LastUpdatedDate, CircuitDeviceType AS Discriminator, SlotNumberDecimal AS CircuitNumber
		FROM @NGC40Data
	--

	-- DeviceSetting
		INSERT INTO DeviceSetting
		SELECT DISTINCT
			PanelId AS DeviceId, 'ExternalId' AS SettingType, NULL AS SettingUnit, ControllerExternalId AS CurrentValue, ControllerExternalId AS RequestedValue,
			ControllerStartDate AS StartDate, NULL AS EndDate, CreatedBy, CreatedDate, CreatedBy AS LastUpdatedBy, CreatedDate AS LastUpdatedDate, 0 AS DeviceIndex
		FROM @NGC40Data
		  UNION
		SELECT DISTINCT
			PanelId AS DeviceId, 'ModbusAddress' AS SettingType, NULL AS SettingUnit, CONVERT(nvarchar, ModbusAddressDecimal, 0) AS CurrentValue, CONVERT(nvarchar, ModbusAddressDecimal, 0) AS RequestedValue,
			ControllerStartDate AS StartDate, NULL AS EndDate, CreatedBy, CreatedDate, CreatedBy AS LastUpdatedBy, CreatedDate AS LastUpdatedDate, 0 AS DeviceIndex
		FROM @NGC40Data
		  UNION
		SELECT DISTINCT
			ControllerId AS DeviceId, 'Name' AS SettingType, '' AS SettingUnit, ControllerName AS CurrentValue, ControllerName AS RequestedValue,
			ControllerStartDate AS StartDate, NULL AS EndDate, CreatedBy, CreatedDate, CreatedBy AS LastUpdatedBy, CreatedDate AS LastUpdatedDate, 0 AS DeviceIndex
		FROM @NGC40Data
	--
--

-- Update Existing Settings and Live data

	UPDATE DeviceSetting
	SET	DeviceId = (SELECT newData.CircuitId FROM @NGC40Data newData WHERE newData.OldCircuitId = DeviceId)
	WHERE DeviceId IN (SELECT OldCircuitId FROM @NGC40Data)

	UPDATE LiveAlarm
	SET	DeviceId = (SELECT newData.CircuitId FROM @NGC40Data newData WHERE newData.OldCircuitId = DeviceId)
	WHERE DeviceId IN (SELECT OldCircuitId FROM @NGC40Data)

	UPDATE LiveReading
	SET	DeviceId = (SELECT newData.CircuitId FROM @NGC40Data newData WHERE newData.OldCircuitId = DeviceId)
	WHERE DeviceId IN (SELECT OldCircuitId FROM @NGC40Data)
";

        private const string sql_down = @"
	DECLARE @PanelToControllerMapping TABLE (PanelId uniqueidentifier, PanelName nvarchar(1028), ControllerId uniqueidentifier)
	INSERT INTO @PanelToControllerMapping
	SELECT PanelId, PanelName, NEWID()
	FROM (
		SELECT DISTINCT PanelId, [Name] AS PanelName
		FROM Panel
		WHERE Discriminator = 'NGC40Panel'
	) controllerIds


	
-- Denormalized NGC40 records
	DECLARE @NGC40Data TABLE (
		NetworkDeviceId uniqueidentifier,
		PanelId uniqueidentifier,
		ControllerId uniqueidentifier,
		ControllerName nvarchar(1028),
		ControllerType nvarchar(32),
		ControllerSubType nvarchar(32),
		ControllerStartDate datetimeoffset,
		OldCircuitId uniqueidentifier,
		CircuitId uniqueidentifier,
		CircuitName nvarchar(1028),
		CircuitDeviceType nvarchar(32),
		CircuitStartDate datetimeoffset,
		ProcessTagId uniqueidentifier,
		RegistrationStatus nvarchar(16),
		IsAvailable bit,
		SerialNumber nvarchar(8),
		CircuitExternalId nvarchar(16),
		ControllerExternalId nvarchar(16),
		ModbusAddressHex nvarchar(2),
		ModbusAddressDecimal int,
		SlotNumberHex nvarchar(2),
		SlotNumberDecimal int,
		CreatedBy nvarchar(16),
		CreatedDate datetimeoffset
	)
	INSERT INTO @NGC40Data
	SELECT controller.NetworkDeviceId
		, map.PanelId
		, map.ControllerId, map.PanelName AS ControllerName, 'NGC40' AS ControllerType, '' AS ControllerSubType, controllerDevice.StartDate AS ControllerStartDate
		, circuit.CircuitId AS OldCircuitId, NEWID() AS CircuitId, circuit.CircuitName, controller.ControllerType AS CircuitDeviceType, circuitDevice.StartDate AS CircuitStartDate, ProcessTagId
		, 'Configured' AS RegistrationStatus, 1 AS IsAvailable
		, circuitDevice.SerialNumber, circuitDevice.ExternalId AS CircuitExternalId, controllerDevice.ExternalId AS ControllerExternalId
		, SUBSTRING(circuitDevice.ExternalId, 13, 2) AS ModbusAddressHex, CONVERT(int, CONVERT (varbinary(8), '0x' + SUBSTRING(circuitDevice.ExternalId, 13, 2), 1)) AS ModbusAddressDecimal
		, SUBSTRING(circuitDevice.ExternalId, 15, 2) AS SlotNumberHex, CONVERT(int, CONVERT (varbinary(8), '0x' + SUBSTRING(circuitDevice.ExternalId, 15, 2), 1)) AS SlotNumberDecimal
		, 'Migration' AS CreatedBy, GETUTCDATE() AS CreatedDate
	FROM Circuit circuit
		JOIN Device circuitDevice ON circuitDevice.DeviceId = circuit.CircuitId AND circuitDevice.EndDate IS NULL
		JOIN Controller controller ON controller.ControllerId = circuit.ControllerId
		JOIN Device controllerDevice ON controllerDevice.DeviceId = controller.ControllerId AND controllerDevice.EndDate IS NULL
		JOIN @PanelToControllerMapping map ON map.PanelId = controller.PanelId
	WHERE
		controllerDevice.DeviceType IN ('HTC', 'HTC3')


-- Deprecate old records
	DECLARE @OldHtcIds TABLE(OldDeviceId uniqueidentifier)

	;WITH HtcCircuits AS (
		SELECT controller.ControllerId, circuit.CircuitId
		FROM Circuit circuit
			JOIN Device circuitDevice ON circuitDevice.DeviceId = circuit.CircuitId AND circuitDevice.EndDate IS NULL
			JOIN Controller controller ON controller.ControllerId = circuit.ControllerId
			JOIN Device controllerDevice ON controllerDevice.DeviceId = controller.ControllerId AND controllerDevice.EndDate IS NULL
			JOIN @NGC40Data newData ON newData.OldCircuitId = circuit.CircuitId
		WHERE
			controllerDevice.DeviceType IN ('HTC', 'HTC3')
	)
	INSERT INTO @OldHtcIds
	SELECT DISTINCT ControllerId FROM HtcCircuits
	UNION
	SELECT DISTINCT CircuitId FROM HtcCircuits

	UPDATE Device
	SET	EndDate = GETUTCDATE()
	WHERE DeviceId IN (SELECT OldDeviceId FROM @OldHtcIds)
	
	UPDATE Controller
	SET	RegistrationStatus = 'Removed', PanelId = NULL
	WHERE ControllerId IN (SELECT OldDeviceId FROM @OldHtcIds)

	UPDATE Circuit
	SET	RegistrationStatus = 'Removed'
	WHERE CircuitId IN (SELECT OldDeviceId FROM @OldHtcIds)

	DELETE FROM Panel
	WHERE PanelId IN (SELECT PanelId FROM @PanelToControllerMapping)

	UPDATE DeviceSetting
	SET EndDate = GETUTCDATE()
	WHERE DeviceId IN (SELECT PanelId FROM @PanelToControllerMapping)

--

-- Insert new records

	-- Device
		INSERT INTO Device
		SELECT DISTINCT
			ControllerId AS DeviceId, ControllerExternalId AS ExternalId, SerialNumber, ControllerType AS DeviceType, ControllerStartDate AS StartDate, NULL AS EndDate, CreatedBy, CreatedDate
		FROM @NGC40Data
		  UNION
		SELECT DISTINCT
			CircuitId AS DeviceId, CircuitExternalId AS ExternalId, SerialNumber, CircuitDeviceType AS DeviceType, CircuitStartDate AS StartDate, NULL AS EndDate, CreatedBy, CreatedDate
		FROM @NGC40Data
	--

	-- Controller
		INSERT INTO Controller
		SELECT DISTINCT
			ControllerId, ControllerName AS [Name], NULL, NetworkDeviceId, ControllerType, ControllerSubType, CreatedBy, CreatedDate, RegistrationStatus, IsAvailable, CreatedBy AS LastUpdatedBy, CreatedDate AS LastUpdatedDate
		FROM @NGC40Data
	--

	-- Circuit
		INSERT INTO Circuit
		SELECT DISTINCT
			CircuitId, CircuitName, ControllerId, NULL AS LimiterDeviceId, CreatedBy, CreatedDate, RegistrationStatus, ProcessTagId, IsAvailable, CreatedBy AS LastUpdatedBy, CreatedDate AS LastUpdatedDate, CircuitDeviceType AS Discriminator, 0 AS CircuitNumber
		FROM @NGC40Data
	--

	-- DeviceSetting
		INSERT INTO DeviceSetting
		SELECT DISTINCT
			ControllerId AS DeviceId, 'ExternalId' AS SettingType, NULL AS SettingUnit, ControllerExternalId AS CurrentValue, ControllerExternalId AS RequestedValue,
			ControllerStartDate AS StartDate, NULL AS EndDate, CreatedBy, CreatedDate, CreatedBy AS LastUpdatedBy, CreatedDate AS LastUpdatedDate, 0 AS DeviceIndex
		FROM @NGC40Data
		  UNION
		SELECT DISTINCT
			ControllerId AS DeviceId, 'ModbusAddress' AS SettingType, NULL AS SettingUnit, CONVERT(nvarchar, ModbusAddressDecimal, 0) AS CurrentValue, CONVERT(nvarchar, ModbusAddressDecimal, 0) AS RequestedValue,
			ControllerStartDate AS StartDate, NULL AS EndDate, CreatedBy, CreatedDate, CreatedBy AS LastUpdatedBy, CreatedDate AS LastUpdatedDate, 0 AS DeviceIndex
		FROM @NGC40Data
		  UNION
		SELECT DISTINCT
			ControllerId AS DeviceId, 'Name' AS SettingType, '' AS SettingUnit, ControllerName AS CurrentValue, ControllerName AS RequestedValue,
			ControllerStartDate AS StartDate, NULL AS EndDate, CreatedBy, CreatedDate, CreatedBy AS LastUpdatedBy, CreatedDate AS LastUpdatedDate, 0 AS DeviceIndex
		FROM @NGC40Data
	--
--

-- Update Existing Settings and Live data

	UPDATE DeviceSetting
	SET	DeviceId = (SELECT newData.CircuitId FROM @NGC40Data newData WHERE newData.OldCircuitId = DeviceId)
	WHERE DeviceId IN (SELECT OldCircuitId FROM @NGC40Data)

	UPDATE LiveAlarm
	SET	DeviceId = (SELECT newData.CircuitId FROM @NGC40Data newData WHERE newData.OldCircuitId = DeviceId)
	WHERE DeviceId IN (SELECT OldCircuitId FROM @NGC40Data)

	UPDATE LiveReading
	SET	DeviceId = (SELECT newData.CircuitId FROM @NGC40Data newData WHERE newData.OldCircuitId = DeviceId)
	WHERE DeviceId IN (SELECT OldCircuitId FROM @NGC40Data)
";

        #endregion SQL

        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The Modbus address and slot come from the circuit device's ExternalId, at 1-based
            // characters 13–14 and 15–16. Prefixing '0x' and converting to varbinary with style 1
            // reads them as hex, then CONVERT to int gives the number. For example, "1A" becomes
            // 0x1A and then 26, stored as the setting text "26". A slot of "0C" becomes
            // CircuitNumber 12.
            migrationBuilder.Sql(sql_up);
        }

        /// <summary>
        /// Applies the Down rewrite. Only circuits under controllers whose active Device has type
        /// 'HTC' or 'HTC3' are rebuilt and deprecated. The Panel delete and the end-dating of
        /// panel-keyed settings cover every NGC40Panel found in the mapping.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // In sql_down, each new controller's Device row and its ExternalId and ModbusAddress
            // settings are built from per-circuit rows. SELECT DISTINCT with UNION merges rows
            // that come out identical across the circuits of one panel. The re-pointing of
            // DeviceSetting, LiveAlarm and LiveReading runs last, after the new settings exist;
            // those new rows carry new ids, so the OldCircuitId match leaves them untouched.
            migrationBuilder.Sql(sql_down);
        }

        /// <summary>
        /// EF Core reads this as the model state after this migration and compares later model
        /// changes against it; Up and Down run only data scripts, so the schema described here
        /// matches the one before them.
        /// </summary>
        protected override void BuildTargetModel(Microsoft.EntityFrameworkCore.ModelBuilder modelBuilder)
        {
            // Identifiers are capped at 128 characters, and integer keys default to SQL Server
            // identity columns, which the bigint keys below repeat on their own properties.
            modelBuilder
                .HasAnnotation("ProductVersion", "3.1.4")
                .HasAnnotation("Relational:MaxIdentifierLength", 128)
                .HasAnnotation("SqlServer:ValueGenerationStrategy", Microsoft.EntityFrameworkCore.Metadata.SqlServerValueGenerationStrategy.IdentityColumn);

            // Alarm rows have an identity key and refer to equipment by ExternalId string rather
            // than by a device Guid; state, type and ExternalId each get their own index.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.AlarmEF", b =>
            {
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

                b.Property<byte>("DeviceIndex")
                    .HasColumnType("tinyint");

                b.Property<DateTimeOffset>("EventDate")
                    .HasColumnType("datetimeoffset");

                b.Property<string>("ExternalId")
                    .HasColumnType("nvarchar(16)");

                b.HasKey("AlarmId");

                b.HasIndex(new[] { "AlarmState" }, "IX_Alarm_AlarmState");

                b.HasIndex(new[] { "AlarmType" }, "IX_Alarm_AlarmType");

                b.HasIndex(new[] { "ExternalId" }, "IX_Alarm_ExternalId");

                b.ToTable("Alarm");
            });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.CircuitEF", b =>
            {
                // Key of the circuit hierarchy. Both scripts create new values with NEWID()
                // instead of reusing old ids, which is why settings and live data are re-pointed
                // afterwards.
                b.Property<Guid>("CircuitId")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("uniqueidentifier");

                b.Property<string>("CircuitName")
                    .HasColumnType("nvarchar(1028)");

                // Up fills this from the slot parsed out of the circuit device's ExternalId, so
                // slot text "0C" gives 12; Down writes 0.
                b.Property<int>("CircuitNumber")
                    .HasColumnType("int");

                // Required foreign key with Restrict delete, configured further down. Up points
                // each new circuit at the controller created in the same @NGC40Data row, so each
                // new controller holds exactly one circuit.
                b.Property<Guid>("ControllerId")
                    .HasColumnType("uniqueidentifier");

                b.Property<string>("CreatedBy")
                    .HasColumnType("nvarchar(16)");

                b.Property<DateTimeOffset>("CreatedDate")
                    .HasColumnType("datetimeoffset");

                // Required because one table holds the whole hierarchy. Up writes 'Circuit', the
                // base value set below; Down writes the old controller's ControllerType.
                b.Property<string>("Discriminator")
                    .IsRequired()
                    .HasColumnType("nvarchar(max)");

                b.Property<bool>("IsAvailable")
                    .HasColumnType("bit");

                b.Property<string>("LastUpdatedBy")
                    .HasColumnType("nvarchar(max)");

                b.Property<DateTimeOffset?>("LastUpdatedDate")
                    .HasColumnType("datetimeoffset");

                // Optional link to a second controller; both scripts insert NULL.
                b.Property<Guid?>("LimiterDeviceId")
                    .HasColumnType("uniqueidentifier");

                // Both scripts copy this unchanged from the old circuit row, so process tags
                // follow the circuit to its new id.
                b.Property<Guid?>("ProcessTagId")
                    .HasColumnType("uniqueidentifier");

                // Inserted circuits get 'Configured', and deprecated ones get 'Removed'; neither
                // script deletes circuit rows.
                b.Property<string>("RegistrationStatus")
                    .HasColumnType("nvarchar(16)");

                b.HasKey("CircuitId");

                // Up's deprecation join matches circuits by CircuitName, a lookup this index can
                // serve.
                b.HasIndex(new[] { "CircuitName" }, "IX_Circuit_Name");

                b.HasIndex(new[] { "ControllerId" }, "IX_Circuit_ControllerId");

                b.HasIndex("LimiterDeviceId");

                b.HasIndex("ProcessTagId");

                b.ToTable("Circuit");

                // Base discriminator value; unlike Panel, no derived circuit type is configured in
                // this model.
                b.HasDiscriminator<string>("Discriminator").HasValue("Circuit");
            });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", b =>
            {
                // Generated by NEWID() in the scripts: one per old circuit in Up, and one per
                // NGC40 panel in Down.
                b.Property<Guid>("ControllerId")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("uniqueidentifier");

                b.Property<string>("ControllerSubType")
                    .HasColumnType("nvarchar(32)");

                // Required. Up copies the circuit device's type, which its filter limits to 'HTC',
                // and Down writes 'NGC40'; both set ControllerSubType to an empty string.
                b.Property<string>("ControllerType")
                    .IsRequired()
                    .HasColumnType("nvarchar(32)");

                b.Property<string>("CreatedBy")
                    .HasColumnType("nvarchar(16)");

                b.Property<DateTimeOffset>("CreatedDate")
                    .HasColumnType("datetimeoffset");

                b.Property<bool>("IsAvailable")
                    .HasColumnType("bit");

                // Both scripts set LastUpdatedBy and LastUpdatedDate from CreatedBy ('Migration')
                // and CreatedDate, so new rows start out as last updated by the migration.
                b.Property<string>("LastUpdatedBy")
                    .HasColumnType("nvarchar(max)");

                b.Property<DateTimeOffset?>("LastUpdatedDate")
                    .HasColumnType("datetimeoffset");

                // Up names each new controller after its circuit, and Down names it after its
                // panel; both sources are also nvarchar(1028), so the copy does not truncate.
                b.Property<string>("Name")
                    .HasColumnType("nvarchar(1028)");

                // Required foreign key with Restrict delete. Both scripts copy it from the old
                // controller, so each new controller stays on the same network device and the key
                // always points at an existing row.
                b.Property<Guid>("NetworkDeviceId")
                    .HasColumnType("uniqueidentifier");

                // Nullable. Up sets it to the new panel; Down clears it on deprecated controllers
                // before deleting their panels and inserts its own controllers with NULL.
                b.Property<Guid?>("PanelId")
                    .HasColumnType("uniqueidentifier");

                // Both scripts mark rows 'Removed' rather than deleting them, and new rows get
                // 'Configured'.
                b.Property<string>("RegistrationStatus")
                    .HasColumnType("nvarchar(16)");

                b.HasKey("ControllerId");

                b.HasIndex(new[] { "Name" }, "IX_Controller_Name");

                b.HasIndex(new[] { "NetworkDeviceId" }, "IX_Controller_NetworkDeviceId");

                b.HasIndex(new[] { "PanelId" }, "IX_Controller_PanelId");

                b.ToTable("Controller");
            });

            // Holds only a key; sensors reference it through the optional DtmId relationship
            // configured at the end.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.DTMEF", b =>
            {
                b.Property<Guid>("DtmId")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("uniqueidentifier");

                b.HasKey("DtmId");

                b.ToTable("DTM");
            });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.DeviceEF", b =>
            {
                // Identity key filled by the database, so the scripts' INSERT INTO Device, which
                // has no column list, supplies no value for it.
                b.Property<long>("Id")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("bigint")
                    .HasAnnotation("SqlServer:ValueGenerationStrategy", Microsoft.EntityFrameworkCore.Metadata.SqlServerValueGenerationStrategy.IdentityColumn);

                b.Property<string>("CreatedBy")
                    .HasColumnType("nvarchar(16)");

                b.Property<DateTimeOffset>("CreatedDate")
                    .HasColumnType("datetimeoffset");

                // Not the key, so one DeviceId can own several Device rows over time. Every join
                // in the scripts adds EndDate IS NULL to pick the active row, and deprecation sets
                // EndDate instead of deleting, so earlier rows remain.
                b.Property<Guid>("DeviceId")
                    .HasColumnType("uniqueidentifier");

                // Up selects rows typed 'HTC' and writes that type for its new controller devices,
                // and 'Circuit' for its new circuit devices. Down filters controller devices on
                // 'HTC' or 'HTC3' and writes 'NGC40' for its controllers.
                b.Property<string>("DeviceType")
                    .HasColumnType("nvarchar(32)");

                b.Property<DateTimeOffset?>("EndDate")
                    .HasColumnType("datetimeoffset");

                // Required and at most 16 characters. The scripts read characters 13 to 16 of a
                // circuit device's ExternalId, which are the last four when the value is full
                // length, and copy the controller device's ExternalId into the new controller rows
                // and settings.
                b.Property<string>("ExternalId")
                    .IsRequired()
                    .HasColumnType("nvarchar(16)");

                // Required. Both scripts use the circuit device's serial number for the new
                // controller Device rows as well as the new circuit Device rows.
                b.Property<string>("SerialNumber")
                    .IsRequired()
                    .HasColumnType("nvarchar(8)");

                // New controller devices reuse the old controller device's StartDate, and new
                // circuit devices reuse the old circuit device's, so start times carry over
                // through the rewrite.
                b.Property<DateTimeOffset>("StartDate")
                    .HasColumnType("datetimeoffset");

                b.HasKey("Id");

                b.HasIndex(new[] { "DeviceId" }, "IX_Device_DeviceId");

                b.HasIndex(new[] { "ExternalId" }, "IX_Device_ExternalId");

                b.ToTable("Device");
            });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.DeviceSettingEF", b =>
            {
                // Identity key, so the scripts' DeviceSetting inserts supply values starting after
                // it.
                b.Property<long>("SettingId")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("bigint")
                    .HasAnnotation("SqlServer:ValueGenerationStrategy", Microsoft.EntityFrameworkCore.Metadata.SqlServerValueGenerationStrategy.IdentityColumn);

                b.Property<string>("CreatedBy")
                    .HasColumnType("nvarchar(16)");

                b.Property<DateTimeOffset>("CreatedDate")
                    .HasColumnType("datetimeoffset");

                b.Property<string>("CurrentValue")
                    .HasColumnType("nvarchar(1028)");

                // No relationship is configured for this column, so it can hold panel, controller
                // and circuit ids alike. Up keys the ExternalId and ModbusAddress settings to the
                // PanelId and the Name setting to the new ControllerId; Down keys all three to its
                // new ControllerId.
                b.Property<Guid>("DeviceId")
                    .HasColumnType("uniqueidentifier");

                // Both scripts insert 0.
                b.Property<byte>("DeviceIndex")
                    .HasColumnType("tinyint");

                // NULL marks the setting as current. Down end-dates panel-keyed settings with
                // GETUTCDATE() instead of deleting them.
                b.Property<DateTimeOffset?>("EndDate")
                    .HasColumnType("datetimeoffset");

                b.Property<string>("LastUpdatedBy")
                    .HasColumnType("nvarchar(16)");

                b.Property<DateTimeOffset?>("LastUpdatedDate")
                    .HasColumnType("datetimeoffset");

                b.Property<string>("RequestedValue")
                    .HasColumnType("nvarchar(1028)");

                // The scripts write three types: 'ExternalId', 'ModbusAddress' and 'Name'.
                // ModbusAddress values are the decimal text of the parsed hex byte, produced by
                // CONVERT to nvarchar.
                b.Property<string>("SettingType")
                    .HasColumnType("nvarchar(48)");

                // Both scripts insert NULL for ExternalId and ModbusAddress settings and an empty
                // string for Name settings.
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

            // Neither script reads or writes this table.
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
                    .HasColumnType("nvarchar(80)");

                b.HasKey("Id");

                b.HasIndex(new[] { "FileName" }, "IX_FirmwareInfo_FileName");

                // FirmwareInfoId is a separate Guid with its own non-unique index, while Id is the
                // identity key, the same split as in DeviceEF.
                b.HasIndex(new[] { "FirmwareInfoId" }, "IX_FirmwareInfo_FirmwareInfoId");

                b.ToTable("FirmwareInfo");
            });

            // Neither script touches this table; it links to a device and to firmware only through
            // the indexed Guids below, with no configured relationships.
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
                    .HasColumnType("nvarchar(80)");

                b.HasKey("Id");

                b.HasIndex(new[] { "DeviceId" }, "IX_FirmwareUpdateProgress_DeviceId");

                b.HasIndex(new[] { "FirmwareInfoId" }, "IX_FirmwareUpdateProgress_FirmwareInfoId");

                b.HasIndex(new[] { "VersionNumber" }, "IX_FirmwareUpdateProgress_VersionNumber");

                b.ToTable("FirmwareUpdateProgress");
            });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.IsoEF", b =>
            {
                b.Property<long>("IsoId")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("bigint")
                    .HasAnnotation("SqlServer:ValueGenerationStrategy", Microsoft.EntityFrameworkCore.Metadata.SqlServerValueGenerationStrategy.IdentityColumn);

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

                // Iso rows link to a device only through this indexed Guid; no relationship is
                // configured for it.
                b.HasIndex(new[] { "DeviceId" }, "IX_Iso_DeviceId");

                b.ToTable("Iso");
            });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.LiveAlarmEF", b =>
            {
                b.Property<long>("LiveAlarmId")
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

                // Both scripts end by re-pointing this column. The subquery's unqualified DeviceId
                // resolves to the LiveAlarm row being updated, because @NGC40Data has no column of
                // that name. The scalar subquery needs exactly one match, which holds while each
                // old circuit appears in only one @NGC40Data row.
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

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.LiveReadingEF", b =>
            {
                b.Property<long>("LiveReadingId")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("bigint")
                    .HasAnnotation("SqlServer:ValueGenerationStrategy", Microsoft.EntityFrameworkCore.Metadata.SqlServerValueGenerationStrategy.IdentityColumn);

                b.Property<string>("CreatedBy")
                    .HasColumnType("nvarchar(16)");

                b.Property<DateTimeOffset>("CreatedDate")
                    .HasColumnType("datetimeoffset");

                // Re-pointed the same way as LiveAlarm.DeviceId; readings keep their identity key,
                // values and timestamps and only change which circuit id they belong to.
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

                // Name is required and this index is unique, so two locations cannot share a name.
                b.HasIndex("Name")
                    .IsUnique();

                b.ToTable("Location");
            });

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

            // Target of both Controller.NetworkDeviceId (required, Restrict) and
            // Panel.NetworkDeviceId (optional). Up copies the old controller's value onto the new
            // panel.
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

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NotesEF", b =>
            {
                b.Property<long>("NoteId")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("bigint")
                    .HasAnnotation("SqlServer:ValueGenerationStrategy", Microsoft.EntityFrameworkCore.Metadata.SqlServerValueGenerationStrategy.IdentityColumn);

                b.Property<string>("CreatedBy")
                    .HasColumnType("nvarchar(16)");

                b.Property<DateTimeOffset>("CreatedDate")
                    .HasColumnType("datetimeoffset");

                // Like DeviceSetting.DeviceId, this is an indexed Guid with no configured
                // relationship.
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

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF", b =>
            {
                b.Property<Guid>("PanelId")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("uniqueidentifier");

                b.Property<string>("CreatedBy")
                    .HasColumnType("nvarchar(16)");

                b.Property<DateTimeOffset>("CreatedDate")
                    .HasColumnType("datetimeoffset");

                // Required because all panel types share this table. Up writes the literal
                // 'NGC40Panel', which must equal the NGC40PanelEF value below for its rows to load
                // as that type.
                b.Property<string>("Discriminator")
                    .IsRequired()
                    .HasColumnType("nvarchar(max)");

                b.Property<string>("Name")
                    .HasColumnType("nvarchar(1028)");

                // Up copies the old controller's NetworkDeviceId here, so a panel and its
                // controllers sit on the same network device.
                b.Property<Guid?>("NetworkDeviceId")
                    .HasColumnType("uniqueidentifier");

                // Up's Panel insert relies on SELECT DISTINCT reducing the per-circuit rows to one
                // per panel. This works because every column it selects comes from the old
                // controller or from values shared by the whole insert into @NGC40Data, such as
                // CreatedDate, which SQL Server evaluates once for that statement.
                b.HasKey("PanelId");

                b.HasIndex("NetworkDeviceId");

                b.ToTable("Panel");

                // Base value of the panel hierarchy. The derived types below add 'GenesisPanel',
                // 'NGC30Panel', 'NGC40Panel' and 'NVentPanel'.
                b.HasDiscriminator<string>("Discriminator").HasValue("Panel");
            });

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

                // Name is required and unique, so each process tag name maps to one ProcessTagId.
                b.HasIndex("Name")
                    .IsUnique();

                b.ToTable("ProcessTag");
            });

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

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ReadingHistoryEF", b =>
            {
                b.Property<long>("ReadingId")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("bigint")
                    .HasAnnotation("SqlServer:ValueGenerationStrategy", Microsoft.EntityFrameworkCore.Metadata.SqlServerValueGenerationStrategy.IdentityColumn);

                b.Property<byte>("DeviceIndex")
                    .HasColumnType("tinyint");

                // Here ExternalId is a bigint, and ReadingType and Unit are tinyint codes, unlike
                // the string columns of ReadingEF.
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

                // Covering index: queries on ExternalId, ReadingType, DeviceIndex and OccurredAt,
                // in that column order, can get ReadingValue and Unit from the index without
                // reading the table.
                b.HasIndex(new[] { "ExternalId", "ReadingType", "DeviceIndex", "OccurredAt" }, "IX_ReadingHistory_ExternalId_ReadingType_DeviceIndex_OccurredAt")
                    .HasAnnotation("SqlServer:Include", new[] { "ReadingValue", "Unit" });

                b.ToTable("ReadingHistory");
            });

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

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.GenesisPanelEF", b =>
            {
                b.HasBaseType("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF");

                // Only GenesisPanelEF declares ExternalId, so the shared Panel column is empty for
                // other panel types; Up inserts NULL for its NGC40 panels.
                b.Property<string>("ExternalId")
                    .HasColumnType("nvarchar(16)");

                b.HasDiscriminator().HasValue("GenesisPanel");
            });

            // Adds no columns; only the discriminator 'NGC30Panel' distinguishes it from the base
            // panel.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NGC30PanelEF", b =>
            {
                b.HasBaseType("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF");

                b.HasDiscriminator().HasValue("NGC30Panel");
            });

            // Down finds the panels it removes by this discriminator value.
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

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.CircuitEF", b =>
            {
                // With Restrict, deleting a controller that still has circuits fails instead of
                // cascading. The scripts never delete controllers; they mark them 'Removed'.
                b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", "Controller")
                    .WithMany("Circuits")
                    .HasForeignKey("ControllerId")
                    .OnDelete(DeleteBehavior.Restrict)
                    .IsRequired();

                // A second, optional link to ControllerEF with no inverse navigation; its key is
                // LimiterDeviceId, which the scripts leave NULL.
                b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", "LimiterDevice")
                    .WithMany()
                    .HasForeignKey("LimiterDeviceId");

                // Optional and without an inverse collection; circuits may have no process tag.
                b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ProcessTagEF", "ProcessTag")
                    .WithMany()
                    .HasForeignKey("ProcessTagId");
            });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", b =>
            {
                // Required with Restrict: a network device that still has controllers cannot be
                // deleted, and every inserted controller must carry an existing NetworkDeviceId.
                b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NetworkDeviceEF", "NetworkDevice")
                    .WithMany()
                    .HasForeignKey("NetworkDeviceId")
                    .OnDelete(DeleteBehavior.Restrict)
                    .IsRequired();

                // Optional link with inverse Controllers and no OnDelete set, so EF Core's default
                // for an optional relationship applies and the database does not null or delete
                // dependents. Down therefore clears PanelId on its controllers before deleting
                // panels.
                b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF", "Panel")
                    .WithMany("Controllers")
                    .HasForeignKey("PanelId");
            });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NetworkDeviceEF", b =>
            {
                // Optional; a network device may have no location.
                b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.LocationEF", "Location")
                    .WithMany()
                    .HasForeignKey("LocationId");
            });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF", b =>
            {
                // Optional, with no inverse collection on NetworkDeviceEF.
                b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NetworkDeviceEF", "NetworkDevice")
                    .WithMany()
                    .HasForeignKey("NetworkDeviceId");
            });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.SensorEF", b =>
            {
                // Required with Restrict: a circuit cannot be deleted while sensors still
                // reference it. The inverse collection on CircuitEF is Sensors.
                b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.CircuitEF", "Circuit")
                    .WithMany("Sensors")
                    .HasForeignKey("CircuitId")
                    .OnDelete(DeleteBehavior.Restrict)
                    .IsRequired();

                // Optional; the inverse collection on DTMEF is named RTDs.
                b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.DTMEF", "Dtm")
                    .WithMany("RTDs")
                    .HasForeignKey("DtmId");
            });
#pragma warning restore 612, 618
        }
    }
}
