/*
 * Replaces the stored procedure dbo.procGetActiveAlarms with a version that converts alarm
 * thresholds and the latest circuit temperature into each circuit's display unit. It also records
 * the EF Core model as it stands at this migration. Up passes the SqlUpdateProc script to the
 * migration builder and Down passes SqlRevertProc, so applying or rolling back drops the procedure
 * and recreates one version of it; no table or column changes. Both scripts are split into
 * separate batches at their GO lines, so CREATE PROCEDURE starts its own batch. BuildTargetModel
 * only describes entities, keys, indexes, triggers and relationships for the migrations tooling
 * and runs no SQL.
 */
#nullable disable
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Galvinia.TraceNetCloud.Data.EntityFramework;
using Galvinia.TraceNetCloud.Domain;


namespace Galvinia.TraceNetCloud.Data.EntityFramework.Migrations
{
    /// <inheritdoc />
#pragma warning disable SA1649
#pragma warning disable SA1204
    [DbContext(typeof(EFContext))]
    [Migration("20240906171845_AddUnitConversionForLiveTemperatureReading")]
    public class AddUnitConversionForLiveTemperatureReading : Migration
#pragma warning restore SA1204
#pragma warning restore SA1649
    {
        /// <summary>
        /// Drops then recreates the procedure, so it runs whether or not one exists. It returns two
        /// result sets: distinct location and panel pairs, then rows whose AlarmState isn't
        /// 'Normal'. temperatureUnitOverride picks each circuit's display unit: the controller's
        /// open TemperatureUnitDisplay setting, else TemperatureUnits, else the live temperature
        /// unit; circuits absent from it keep their original values and units. Example: a 25.04
        /// degC threshold shown in degF rounds to 25.0, then 25.0*9/5+32 = 77; 212.0 degF shown in
        /// degC gives (212-32)*5/9 = 100. Rounding comes before conversion, so 70.0 degF yields
        /// 21.11… °C. REPLACE turns 'degC' into '°C' only after the units are compared.
        /// </summary>
        private const string SqlUpdateProc = @"
DROP PROCEDURE IF EXISTS dbo.procGetActiveAlarms
GO

-- =============================================
-- Author:		Pat Doe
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

	WITH temperatureUnitOverride AS (
		SELECT 
			c.CircuitId,
			COALESCE(
				MAX(CASE WHEN ds.SettingType = 'TemperatureUnitDisplay' THEN ds.CurrentValue END),
				MAX(CASE WHEN ds.SettingType = 'TemperatureUnits' THEN ds.CurrentValue END),
				MAX(lr.Unit)
			) AS TemperatureDisplayUnits
		FROM
			dbo.Circuit c
			JOIN Device cd ON cd.DeviceId = c.CircuitId AND cd.EndDate IS NULL
			LEFT JOIN dbo.DeviceSetting ds ON ds.DeviceId = c.ControllerId AND ds.EndDate IS NULL
			LEFT JOIN LiveReading lr ON lr.DeviceId = c.CircuitId AND lr.ReadingType = 'Temperature'
		WHERE 
			ds.EndDate IS NULL
			AND ds.SettingType IN ('TemperatureUnits', 'TemperatureUnitDisplay')
		GROUP BY 
			c.CircuitId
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
			CASE
				WHEN ca.[AlarmThresholdUnit] = 'degC' AND ts.TemperatureDisplayUnits = 'degF' THEN (ROUND(CAST(ca.[AlarmThreshold] AS FLOAT), 1) * 9.0 / 5.0) + 32 -- Convert °C to °F
				WHEN ca.[AlarmThresholdUnit] = 'degF' AND ts.TemperatureDisplayUnits = 'degC' THEN (ROUND(CAST(ca.[AlarmThreshold] AS FLOAT), 1) - 32) * 5.0 / 9.0 -- Convert °F to °C
				WHEN ISNUMERIC(ca.[AlarmThreshold]) = 1 THEN ROUND(CAST(ca.[AlarmThreshold] AS FLOAT), 1)
				ELSE NULL
			END
			AS [AlarmThreshold],
			REPLACE(CASE -- If a conversion took place, return the display units
				WHEN ISNUMERIC(ca.AlarmThreshold) = 0 THEN NULL
				WHEN ca.[AlarmThresholdUnit] <> ts.TemperatureDisplayUnits AND ca.[AlarmThresholdUnit] IN ('degC', 'degF') AND ts.TemperatureDisplayUnits IN ('degC', 'degF') THEN ts.TemperatureDisplayUnits
				ELSE ca.[AlarmThresholdUnit] -- Otherwise, return the original units
			END, 'deg', '°')
			AS [AlarmThresholdUnit],
			ca.[AlarmThresholdUpdatedDate],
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
			CASE
				WHEN liveTemp.Unit = 'degC' AND ts.TemperatureDisplayUnits = 'degF' THEN (ROUND(CAST(liveTemp.[Value] AS FLOAT), 1) * 9.0 / 5.0) + 32 -- Convert °C to °F
				WHEN liveTemp.Unit = 'degF' AND ts.TemperatureDisplayUnits = 'degC' THEN (ROUND(CAST(liveTemp.[Value] AS FLOAT), 1) - 32) * 5.0 / 9.0 -- Convert °F to °C
				ELSE ROUND(CAST(liveTemp.[Value] AS FLOAT), 1)
			END
			AS [LastTemperatureValue],
			REPLACE(CASE -- If a conversion took place, return the display units
				WHEN liveTemp.Unit <> ts.TemperatureDisplayUnits AND liveTemp.Unit IN ('degC', 'degF') AND ts.TemperatureDisplayUnits IN ('degC', 'degF') THEN ts.TemperatureDisplayUnits
				ELSE liveTemp.Unit -- Otherwise, return the original units (to cover the unlikely cases of an unsupported Rankine or Kelvin values
			END, 'deg', '°')
			AS [LastTemperatureUnit],
			liveTemp.LastUpdatedDate AS [LastTemperatureOccurred],
			liveCurr.[Value] AS [LastCurrentValue],
			liveCurr.Unit AS [LastCurrentUnit],
			liveCurr.LastUpdatedDate AS [LastCurrentOccurred]
		FROM
			dbo.vwCircuitDetails ac
			LEFT JOIN dbo.Panel panel ON panel.PanelId = ac.PanelId
			LEFT JOIN dbo.vwCurrentAlarms ca ON ca.CircuitId = ac.CircuitId
			LEFT JOIN note n ON n.DeviceId = ac.CircuitId AND n.Freshness = 1
			LEFT JOIN dbo.LiveReading liveTemp ON liveTemp.DeviceId = ac.CircuitId AND liveTemp.ReadingType = 'Temperature' AND liveTemp.DeviceIndex = 0
			LEFT JOIN dbo.LiveReading liveCurr ON liveCurr.DeviceId = ac.CircuitId AND liveCurr.ReadingType = 'Current' AND liveCurr.DeviceIndex = 0
			LEFT JOIN temperatureUnitOverride ts ON ts.CircuitId = ac.CircuitId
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
GO
";

        /// <summary>
        /// Recreates the procedure as it was before this migration, for Down. Its first result set
        /// is the same location and panel list. The second returns AlarmThreshold and
        /// AlarmThresholdUnit unconverted. In place of the LastTemperature and LastCurrent columns
        /// it returns LastReadingValue, LastReadingUnit, LastReadingOccurred and ReadingType from
        /// RecentReadings. That CTE numbers each device's index-0 temperature readings newest
        /// first, and the join keeps rn = 1: readings updated at 10:00 and 10:05 get rn 2 and 1, so
        /// only the 10:05 row appears. note keeps each device's latest note the same way through
        /// Freshness = 1.
        /// </summary>
        private const string SqlRevertProc = @"
DROP PROCEDURE IF EXISTS dbo.procGetActiveAlarms
GO

-- =============================================
-- Author:		Pat Doe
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
		ca.[AlarmThresholdUnit],
		ca.[AlarmThresholdUpdatedDate],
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
GO
";

        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Runs SqlUpdateProc. EF Core's SQL Server migration SQL generator splits the text at
            // lines holding only GO and sends each part as its own batch. CREATE PROCEDURE needs
            // this, because it must be the first statement of a batch. The script contains only
            // the DROP and CREATE of the procedure, so no table data is read or changed while it
            // runs.
            migrationBuilder.Sql(SqlUpdateProc);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Puts back the earlier procedure definition by running SqlRevertProc, which is split
            // at GO in the same way. Because that script also begins with DROP PROCEDURE IF
            // EXISTS, it doesn't fail if the procedure is missing. Afterwards callers get the
            // older result-set columns described on SqlRevertProc rather than the converted
            // temperature columns.
            migrationBuilder.Sql(SqlRevertProc);
        }

        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // Model-level annotations: the product version records which EF Core release this
            // model description targets. The maximum identifier length of 128 matches SQL Server's
            // limit on object names, which EF uses when it builds names for keys and indexes.
            modelBuilder
                .HasAnnotation("ProductVersion", "8.0.4")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // Makes SQL Server IDENTITY the model-wide default for generating integer key values.
            // Each bigint or int key below also calls UseIdentityColumn on its own property, so
            // those keys are set explicitly either way.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);

            // Alarm rows are keyed by a bigint identity. The block declares three single-column,
            // non-unique indexes on state, type and external id, so several alarms may share any
            // of those values.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.AlarmEF", b =>
                {
                    // ValueGeneratedOnAdd together with IDENTITY means the database assigns
                    // AlarmId on insert, and EF reads the new value back into the entity after
                    // saving.
                    b.Property<long>("AlarmId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint");

                    // Records IDENTITY on the key explicitly, with the default seed and increment
                    // of 1. The first inserted alarm therefore gets AlarmId 1 on an empty table.
                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("AlarmId"));

                    // None of these string properties calls IsRequired, so with nullable reference
                    // types off their columns allow NULL. Only the nvarchar length is fixed, 48
                    // characters here.
                    b.Property<string>("AlarmState")
                        .HasColumnType("nvarchar(48)");

                    b.Property<string>("AlarmType")
                        .HasColumnType("nvarchar(48)");

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    // Stored as tinyint, so the index ranges from 0 to 255. The alarm procedure
                    // only reads index 0 for live temperature and current readings.
                    b.Property<byte>("DeviceIndex")
                        .HasColumnType("tinyint");

                    b.Property<DateTimeOffset>("EventDate")
                        .HasColumnType("datetimeoffset");

                    // An external identifier of at most 16 characters, indexed as
                    // IX_Alarm_ExternalId for lookups by that value.
                    b.Property<string>("ExternalId")
                        .HasColumnType("nvarchar(16)");

                    b.HasKey("AlarmId");

                    b.HasIndex(new[] { "AlarmState" }).HasDatabaseName("IX_Alarm_AlarmState");

                    b.HasIndex(new[] { "AlarmType" }).HasDatabaseName("IX_Alarm_AlarmType");

                    b.HasIndex(new[] { "ExternalId" }).HasDatabaseName("IX_Alarm_ExternalId");

                    b.ToTable("Alarm");
                });

            // Circuit has a Guid key with ValueGeneratedOnAdd. For Guid keys EF Core creates the
            // value on the client when the entity is added, rather than relying on an IDENTITY
            // column.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.CircuitEF", b =>
                {
                    b.Property<Guid>("CircuitId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("CircuitName")
                        .HasColumnType("nvarchar(1028)");

                    // A plain int with no index or uniqueness, so two circuits may share a
                    // CircuitNumber as far as this model goes.
                    b.Property<int>("CircuitNumber")
                        .HasColumnType("int");

                    // A required Guid, because the property is not nullable. It is the foreign key
                    // to Controller configured near the end with Restrict delete.
                    b.Property<Guid>("ControllerId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    // The required TPH discriminator column, at most 8 characters. Rows of this
                    // entity hold 'Circuit', the value set by HasDiscriminator below, and EF
                    // filters on it when querying circuits.
                    b.Property<string>("Discriminator")
                        .IsRequired()
                        .HasMaxLength(8)
                        .HasColumnType("nvarchar(8)");

                    b.Property<bool>("IsAvailable")
                        .HasColumnType("bit");

                    b.Property<string>("LastUpdatedBy")
                        .HasColumnType("nvarchar(max)");

                    // LastUpdatedDate is DateTimeOffset?, so it is NULL until a row has been
                    // updated. CreatedDate is non-nullable and must be set on every insert.
                    b.Property<DateTimeOffset?>("LastUpdatedDate")
                        .HasColumnType("datetimeoffset");

                    // A nullable foreign key to another Controller through the LimiterDevice
                    // navigation. When it is NULL, no limiter device is linked.
                    b.Property<Guid?>("LimiterDeviceId")
                        .HasColumnType("uniqueidentifier");

                    // A nullable foreign key to ProcessTag. A circuit can exist without a process
                    // tag.
                    b.Property<Guid?>("ProcessTagId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("RegistrationStatus")
                        .HasColumnType("nvarchar(16)");

                    b.HasKey("CircuitId");

                    // A named, non-unique index on the name column, so duplicate circuit names are
                    // allowed.
                    b.HasIndex(new[] { "CircuitName" }).HasDatabaseName("IX_Circuit_Name");

                    b.HasIndex(new[] { "ControllerId" }).HasDatabaseName("IX_Circuit_ControllerId");

                    // These indexes on the two optional foreign keys have no explicit name, so
                    // EF's default IX_Circuit_<Column> naming applies.
                    b.HasIndex("LimiterDeviceId");

                    b.HasIndex("ProcessTagId");

                    // HasTrigger tells EF Core that the table has this trigger. EF then avoids
                    // saving with a bare OUTPUT clause, which SQL Server rejects on tables with
                    // triggers unless OUTPUT INTO is used. The trigger's body lives only in the
                    // database.
                    b.ToTable("Circuit", t =>
                        {
                            t.HasTrigger("circuit_alarm_report_onCircuitTableNameUpdate");
                        });

                    // Rows saved for CircuitEF store 'Circuit' in the discriminator column, and
                    // only rows with that value materialize as this type.
                    b.HasDiscriminator<string>("Discriminator").HasValue("Circuit");

                    // Turns off the OUTPUT clause for saves to this table, matching the trigger
                    // declared above. EF fetches store-generated values with separate statements
                    // instead.
                    b.HasAnnotation("SqlServer:UseSqlOutputClause", false);
                });

            // Controller has a Guid key generated on the client. It carries indexes on Name,
            // NetworkDeviceId and PanelId, and its foreign keys are wired up in the relationship
            // blocks near the end.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", b =>
                {
                    b.Property<Guid>("ControllerId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("ControllerSubType")
                        .HasColumnType("nvarchar(32)");

                    // IsRequired makes ControllerType a NOT NULL nvarchar(32). Inserting a
                    // controller without a type fails at the database.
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

                    // A non-nullable Guid, so each controller must reference a NetworkDevice. That
                    // relationship is required, with Restrict delete.
                    b.Property<Guid>("NetworkDeviceId")
                        .HasColumnType("uniqueidentifier");

                    // Nullable: a controller need not sit in a panel. In the procedure, rows whose
                    // PanelId is NULL report ControllerId and ControllerName in the panel columns
                    // through ISNULL.
                    b.Property<Guid?>("PanelId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("RegistrationStatus")
                        .HasColumnType("nvarchar(16)");

                    b.HasKey("ControllerId");

                    b.HasIndex(new[] { "Name" }).HasDatabaseName("IX_Controller_Name");

                    b.HasIndex(new[] { "NetworkDeviceId" }).HasDatabaseName("IX_Controller_NetworkDeviceId");

                    b.HasIndex(new[] { "PanelId" }).HasDatabaseName("IX_Controller_PanelId");

                    b.ToTable("Controller");
                });

            // DTMEF maps only a client-generated Guid key. In this model the DTM table has a
            // single column and no other properties.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.DTMEF", b =>
                {
                    b.Property<Guid>("DtmId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.HasKey("DtmId");

                    b.ToTable("DTM");
                });

            // Device rows use a bigint identity Id as key. DeviceId is a separate, non-unique
            // indexed Guid, so one DeviceId can have several rows bounded by StartDate and
            // EndDate. The procedure treats the row with EndDate IS NULL as the current one.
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

                    // Nullable end of the row's validity period. The update procedure joins only
                    // Device rows where this is NULL.
                    b.Property<DateTimeOffset?>("EndDate")
                        .HasColumnType("datetimeoffset");

                    // Required, at most 16 characters, and indexed as IX_Device_ExternalId. The
                    // index is not unique.
                    b.Property<string>("ExternalId")
                        .IsRequired()
                        .HasColumnType("nvarchar(16)");

                    // Required and limited to 8 characters. A longer serial number is rejected by
                    // the column on insert.
                    b.Property<string>("SerialNumber")
                        .IsRequired()
                        .HasColumnType("nvarchar(8)");

                    b.Property<DateTimeOffset>("StartDate")
                        .HasColumnType("datetimeoffset");

                    b.HasKey("Id");

                    b.HasIndex(new[] { "DeviceId" }).HasDatabaseName("IX_Device_DeviceId");

                    b.HasIndex(new[] { "ExternalId" }).HasDatabaseName("IX_Device_ExternalId");

                    // Declares this trigger so EF doesn't use a bare OUTPUT clause when saving
                    // Device rows. The setting on the next statement makes that explicit.
                    b.ToTable("Device", t =>
                        {
                            t.HasTrigger("circuit_alarm_report_onDeviceTableUpdate");
                        });

                    b.HasAnnotation("SqlServer:UseSqlOutputClause", false);
                });

            // Maps a DeviceId to a SensorId at a given SensorIndex for a StartDate to EndDate
            // period. Only SensorId has a relationship, to Sensor; DeviceId is indexed but has no
            // navigation in this model.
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

                    // A plain int, so a device can hold several sensor mappings told apart by this
                    // index.
                    b.Property<int>("SensorIndex")
                        .HasColumnType("int");

                    b.Property<DateTimeOffset>("StartDate")
                        .HasColumnType("datetimeoffset");

                    b.HasKey("Id");

                    b.HasIndex(new[] { "DeviceId" }).HasDatabaseName("IX_DeviceSensorMapping_DeviceId");

                    b.HasIndex(new[] { "SensorId" }).HasDatabaseName("IX_DeviceSensorMapping_SensorId");

                    b.ToTable("DeviceSensorMapping");
                });

            // Holds per-device settings as text, keyed by a bigint identity and also holding
            // DeviceId and DeviceIndex. Open rows have EndDate NULL. The procedure reads
            // CurrentValue for the TemperatureUnits and TemperatureUnitDisplay settings from each
            // circuit's controller.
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

                    // Stored as text. For the temperature-unit settings the procedure compares it
                    // with 'degC' and 'degF' exactly, so any other value leaves readings and
                    // thresholds unconverted.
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

                    // RequestedValue sits beside CurrentValue in the same row. The procedure reads
                    // only CurrentValue.
                    b.Property<string>("RequestedValue")
                        .HasColumnType("nvarchar(1028)");

                    // The setting name, at most 48 characters. The procedure matches it against
                    // 'TemperatureUnits' and 'TemperatureUnitDisplay'.
                    b.Property<string>("SettingType")
                        .HasColumnType("nvarchar(48)");

                    b.Property<string>("SettingUnit")
                        .HasColumnType("nvarchar(32)");

                    b.Property<DateTimeOffset>("StartDate")
                        .HasColumnType("datetimeoffset");

                    b.HasKey("SettingId");

                    b.HasIndex(new[] { "DeviceId" }).HasDatabaseName("IX_DeviceSetting_DeviceId");

                    // Indexes on EndDate and StartDate support filters on the validity period,
                    // such as the procedure's EndDate IS NULL test.
                    b.HasIndex(new[] { "EndDate" }).HasDatabaseName("IX_DeviceSetting_EndDate");

                    b.HasIndex(new[] { "StartDate" }).HasDatabaseName("IX_DeviceSetting_StartDate");

                    // Declares the CheckDeviceSettingUniqueCondition trigger so EF avoids a bare
                    // OUTPUT clause on saves. The trigger's logic is defined only in the database.
                    b.ToTable("DeviceSetting", t =>
                        {
                            t.HasTrigger("CheckDeviceSettingUniqueCondition");
                        });

                    b.HasAnnotation("SqlServer:UseSqlOutputClause", false);
                });

            // Status entries have a bigint identity key. DeviceId is nullable here, unlike most
            // device tables, and only the key is indexed.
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

                    // A non-nullable timestamp for each status value. StatusType and Value are
                    // short nullable strings of at most 48 characters.
                    b.Property<DateTimeOffset>("StatusDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("StatusType")
                        .HasColumnType("nvarchar(48)");

                    b.Property<string>("Value")
                        .HasColumnType("nvarchar(48)");

                    b.HasKey("Id");

                    b.ToTable("DeviceStatus");
                });

            // Firmware files are described by name, version and hash strings. FirmwareInfoId is a
            // Guid kept apart from the identity key and indexed without uniqueness.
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

                    // nvarchar(48) is long enough for a 32-character hex MD5 or a 40-character hex
                    // SHA-1 digest.
                    b.Property<string>("MD5Hash")
                        .HasColumnType("nvarchar(48)");

                    b.Property<string>("SHA1Hash")
                        .HasColumnType("nvarchar(48)");

                    b.Property<string>("Version")
                        .HasColumnType("nvarchar(80)");

                    b.HasKey("Id");

                    b.HasIndex(new[] { "FileName" }).HasDatabaseName("IX_FirmwareInfo_FileName");

                    b.HasIndex(new[] { "FirmwareInfoId" }).HasDatabaseName("IX_FirmwareInfo_FirmwareInfoId");

                    b.ToTable("FirmwareInfo");
                });

            // Tracks an update per DeviceId and FirmwareInfoId. No relationship to FirmwareInfo is
            // configured, so the link exists only by matching FirmwareInfoId values, and the
            // database enforces no foreign key.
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

                    // Progress is a short stored as smallint, with a range of -32768 to 32767. The
                    // model places no further limit on it.
                    b.Property<short>("Progress")
                        .HasColumnType("smallint");

                    // Status is stored as a plain int. The model doesn't constrain which numbers
                    // are allowed.
                    b.Property<int>("Status")
                        .HasColumnType("int");

                    // Nullable, unlike UpdateStartedDate. A row can exist with a start time and no
                    // completion time.
                    b.Property<DateTimeOffset?>("UpdateCompletedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<DateTimeOffset>("UpdateStartedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("VersionNumber")
                        .HasColumnType("nvarchar(80)");

                    b.HasKey("Id");

                    b.HasIndex(new[] { "DeviceId" }).HasDatabaseName("IX_FirmwareUpdateProgress_DeviceId");

                    b.HasIndex(new[] { "FirmwareInfoId" }).HasDatabaseName("IX_FirmwareUpdateProgress_FirmwareInfoId");

                    b.HasIndex(new[] { "VersionNumber" }).HasDatabaseName("IX_FirmwareUpdateProgress_VersionNumber");

                    b.ToTable("FirmwareUpdateProgress");
                });

            // Per-device records with a name and two path strings of up to 1028 characters, keyed
            // by a bigint identity and indexed by DeviceId.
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

                    b.HasIndex(new[] { "DeviceId" }).HasDatabaseName("IX_Iso_DeviceId");

                    b.ToTable("Iso");
                });

            // The live alarm table has a bigint identity key. Two triggers are declared, so EF
            // saves to it without a bare OUTPUT clause. The procedure reads alarms through
            // vwCurrentAlarms rather than this table directly.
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

                    // DeviceIndex as tinyint, 0 to 255. The procedure's OUTER APPLY matches alarm
                    // reports on this index along with CircuitId and AlarmType.
                    b.Property<byte>("DeviceIndex")
                        .HasColumnType("tinyint");

                    b.Property<DateTimeOffset>("EventDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("LastUpdatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset?>("LastUpdatedDate")
                        .HasColumnType("datetimeoffset");

                    b.HasKey("LiveAlarmId");

                    // Both insert and update triggers are registered here. EF must know about
                    // every trigger on the table to pick a save strategy that SQL Server accepts.
                    b.ToTable("LiveAlarm", t =>
                        {
                            t.HasTrigger("circuit_alarm_report_onInsert");

                            t.HasTrigger("circuit_alarm_report_onUpdate");
                        });

                    b.HasAnnotation("SqlServer:UseSqlOutputClause", false);
                });

            // Each row holds a ReadingType, Unit and float Value for a DeviceId and DeviceIndex.
            // The update procedure joins its 'Temperature' and 'Current' rows at DeviceIndex 0,
            // and only the key is indexed.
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

                    // Unit text of up to 32 characters. The procedure converts temperatures only
                    // when this is exactly 'degC' or 'degF', and passes any other unit through
                    // after replacing 'deg' with '°'.
                    b.Property<string>("Unit")
                        .HasColumnType("nvarchar(32)");

                    // Value is a double in a float column. The procedure rounds it to one decimal
                    // before any unit conversion, so 21.96 becomes 22.0.
                    b.Property<double>("Value")
                        .HasColumnType("float");

                    b.HasKey("LiveReadingId");

                    b.ToTable("LiveReading");
                });

            // Unlike most tables here, the key is an int identity rather than bigint. Its range
            // ends at 2,147,483,647 rows.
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

                    b.ToTable("LiveSystemAlert");
                });

            // Locations have a client-generated Guid key and a required, unique name.
            // TerminateDate is nullable.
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

                    // IsRequired makes Name NOT NULL. Together with the unique index below, each
                    // location needs a distinct name.
                    b.Property<string>("Name")
                        .IsRequired()
                        .HasColumnType("nvarchar(1028)");

                    b.Property<DateTimeOffset?>("TerminateDate")
                        .HasColumnType("datetimeoffset");

                    b.HasKey("LocationId");

                    // IsUnique makes the database reject a second Location with the same Name
                    // through a unique-index violation when changes are saved.
                    b.HasIndex("Name")
                        .IsUnique();

                    b.ToTable("Location");
                });

            // Messages store a body in nvarchar(max) with sender, recipient and timestamps. SentAt
            // and ReceivedAt are non-nullable, and only the key is indexed.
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

                    b.ToTable("Message");
                });

            // Network devices have a client-generated Guid key, a required DeviceType and an
            // optional LocationId. Controllers and panels point to them.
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

                    // Nullable foreign key to Location. The relationship block below gives it no
                    // OnDelete setting, so EF's default for optional relationships applies.
                    b.Property<Guid?>("LocationId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("Name")
                        .HasColumnType("nvarchar(1028)");

                    b.HasKey("NetworkDeviceId");

                    b.HasIndex("LocationId");

                    b.ToTable("NetworkDevice");
                });

            // Notes belong to a DeviceId, indexed. The procedure ranks each device's notes by
            // LastUpdatedDate descending and keeps rank 1.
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

                    // Nullable. SQL Server sorts NULLs last in descending order, so a note that
                    // was never updated ranks below updated notes when the procedure picks the
                    // latest one.
                    b.Property<DateTimeOffset?>("LastUpdatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("NoteText")
                        .HasColumnType("nvarchar(max)");

                    b.HasKey("NoteId");

                    b.HasIndex(new[] { "DeviceId" }).HasDatabaseName("IX_Notes_DeviceId");

                    b.ToTable("Notes");
                });

            // Base of the panel hierarchy. All panel subtypes share the Panel table and are told
            // apart by Discriminator.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF", b =>
                {
                    b.Property<Guid>("PanelId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    // Required discriminator of up to 21 characters. The longest value used below,
                    // 'GenesisPanel485EF', is 17 characters.
                    b.Property<string>("Discriminator")
                        .IsRequired()
                        .HasMaxLength(21)
                        .HasColumnType("nvarchar(21)");

                    b.Property<string>("Name")
                        .HasColumnType("nvarchar(1028)");

                    // Optional foreign key to NetworkDevice. A panel row can exist without one.
                    b.Property<Guid?>("NetworkDeviceId")
                        .HasColumnType("uniqueidentifier");

                    b.HasKey("PanelId");

                    b.HasIndex("NetworkDeviceId");

                    b.ToTable("Panel");

                    // Rows of the base type itself store 'Panel'. Each derived panel block below
                    // sets its own value.
                    b.HasDiscriminator<string>("Discriminator").HasValue("Panel");

                    // Selects table-per-hierarchy mapping. Every derived panel type is stored in
                    // the Panel table, with subtype-only columns nullable.
                    b.UseTphMappingStrategy();
                });

            // Process tags have a client-generated Guid key, a required unique Name and an
            // optional TerminateDate. Circuits reference them through ProcessTagId.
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

                    // A unique index, so two process tags can't share a name. A duplicate fails at
                    // the database on save.
                    b.HasIndex("Name")
                        .IsUnique();

                    b.ToTable("ProcessTag");
                });

            // A reading table keyed by bigint identity. It records readings against a string
            // ExternalId and DeviceIndex, has no DeviceId, and indexes nothing but the key.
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

                    b.ToTable("Reading");
                });

            // Historical readings store ReadingType and Unit as byte codes in tinyint columns
            // rather than text. ExternalId is a bigint here, unlike the string ExternalId
            // elsewhere.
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

                    // A named index on ExternalId, ReadingType, DeviceIndex and OccurredAt, in
                    // that order. It serves lookups that fix the first three and give a time
                    // range.
                    b.HasIndex(new[] { "ExternalId", "ReadingType", "DeviceIndex", "OccurredAt" }).HasDatabaseName("IX_ReadingHistory_ExternalId_ReadingType_DeviceIndex_OccurredAt");

                    // A second index on the same four columns that also includes ReadingValue and
                    // Unit. A query filtered on those columns can read values from the index
                    // alone, without touching the table.
                    b.HasIndex(new[] { "ExternalId", "ReadingType", "DeviceIndex", "OccurredAt" })
                        .IncludeProperties(new[] { "ReadingValue", "Unit" });

                    b.ToTable("ReadingHistory");
                });

            // Sensors have a client-generated Guid key and a required name and type.
            // DeviceSensorMapping references them with Restrict delete.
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

                    b.ToTable("Sensor");
                });

            // SystemAlert mirrors LiveSystemAlert's columns, but with a bigint identity key and no
            // LastUpdated fields.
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

                    b.ToTable("SystemAlert");
                });

            // Snapshots have a client-generated Guid key, a name, a non-nullable Timestamp and
            // display fields. Icon is nvarchar(max), so its length is unbounded.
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

            // A panel subtype with no columns of its own. Its rows live in Panel with
            // Discriminator 'AccutronPanel'.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.AccutronPanelEF", b =>
                {
                    b.HasBaseType("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF");

                    b.HasDiscriminator().HasValue("AccutronPanel");
                });

            // Another property-less panel subtype, stored with Discriminator 'GenesisDuoPanel'.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.GenesisDuoPanelEF", b =>
                {
                    b.HasBaseType("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF");

                    b.HasDiscriminator().HasValue("GenesisDuoPanel");
                });

            // The stored discriminator is 'GenesisPanel485EF', ending in EF unlike the other panel
            // values. Code or SQL that filters Panel rows by type must match it exactly.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.GenesisPanel485EF", b =>
                {
                    b.HasBaseType("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF");

                    b.HasDiscriminator().HasValue("GenesisPanel485EF");
                });

            // The only panel subtype here that adds a column.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.GenesisPanelEF", b =>
                {
                    b.HasBaseType("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF");

                    // In TPH this becomes a nullable nvarchar(16) column in Panel. It holds NULL
                    // for rows of the other panel types.
                    b.Property<string>("ExternalId")
                        .HasColumnType("nvarchar(16)");

                    b.HasDiscriminator().HasValue("GenesisPanel");
                });

            // Property-less subtype stored with Discriminator 'NGC30Panel'.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NGC30PanelEF", b =>
                {
                    b.HasBaseType("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF");

                    b.HasDiscriminator().HasValue("NGC30Panel");
                });

            // Property-less subtype stored with Discriminator 'NGC40Panel'.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NGC40PanelEF", b =>
                {
                    b.HasBaseType("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF");

                    b.HasDiscriminator().HasValue("NGC40Panel");
                });

            // Property-less subtype stored with Discriminator 'NVentPanel'.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NVentPanelEF", b =>
                {
                    b.HasBaseType("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF");

                    b.HasDiscriminator().HasValue("NVentPanel");
                });

            // Property-less subtype, mapped into the Panel table, stored with Discriminator
            // 'RtdPod'.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.RtdPodEF", b =>
                {
                    b.HasBaseType("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF");

                    b.HasDiscriminator().HasValue("RtdPod");
                });

            // Property-less subtype stored with Discriminator 'SteamPanel'.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.SteamPanelEF", b =>
                {
                    b.HasBaseType("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF");

                    b.HasDiscriminator().HasValue("SteamPanel");
                });

            // Circuit's relationships, declared after all entity shapes so every referenced type
            // already exists in the model.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.CircuitEF", b =>
                {
                    // Required link to the owning controller, with the inverse collection
                    // Circuits. Restrict means deleting a controller that still has circuits fails
                    // instead of cascading.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", "Controller")
                        .WithMany("Circuits")
                        .HasForeignKey("ControllerId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    // An optional second link to Controller with no inverse navigation. EF keeps
                    // it apart from the Controller relationship by its own foreign key,
                    // LimiterDeviceId.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", "LimiterDevice")
                        .WithMany()
                        .HasForeignKey("LimiterDeviceId");

                    // Optional link to ProcessTag without an inverse collection. A NULL
                    // ProcessTagId leaves the ProcessTag navigation empty.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ProcessTagEF", "ProcessTag")
                        .WithMany()
                        .HasForeignKey("ProcessTagId");

                    b.Navigation("Controller");

                    b.Navigation("LimiterDevice");

                    b.Navigation("ProcessTag");
                });

            // Controller's relationships: it must belong to a network device and may belong to a
            // panel.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", b =>
                {
                    // Required, with Restrict delete: a NetworkDevice referenced by any controller
                    // can't be deleted until those controllers are removed or repointed.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NetworkDeviceEF", "NetworkDevice")
                        .WithMany()
                        .HasForeignKey("NetworkDeviceId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    // Optional panel link whose inverse is Panel.Controllers, declared at the end.
                    // PanelId can be NULL.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF", "Panel")
                        .WithMany("Controllers")
                        .HasForeignKey("PanelId");

                    b.Navigation("NetworkDevice");

                    b.Navigation("Panel");
                });

            // The mapping's only relationship. Each mapping requires an existing Sensor, and
            // Restrict blocks deleting a sensor that still has mappings.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.DeviceSensorMappingEF", b =>
                {
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.SensorEF", "Sensor")
                        .WithMany()
                        .HasForeignKey("SensorId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.Navigation("Sensor");
                });

            // Network devices optionally point at a Location. No inverse collection is declared on
            // Location.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NetworkDeviceEF", b =>
                {
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.LocationEF", "Location")
                        .WithMany()
                        .HasForeignKey("LocationId");

                    b.Navigation("Location");
                });

            // Panels optionally reference a NetworkDevice. This one relationship, declared on the
            // base type, applies to every derived panel type stored in the same table.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF", b =>
                {
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NetworkDeviceEF", "NetworkDevice")
                        .WithMany()
                        .HasForeignKey("NetworkDeviceId");

                    b.Navigation("NetworkDevice");
                });

            // Registers Circuits as the collection side of the Circuit-to-Controller relationship
            // declared above.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", b =>
                {
                    b.Navigation("Circuits");
                });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF", b =>
                {
                    // Registers Controllers as the collection side of the Controller-to-Panel
                    // relationship. Loading a panel's controllers goes through
                    // ControllerEF.PanelId.
                    b.Navigation("Controllers");
                });
#pragma warning restore 612, 618
        }
    }
}
