/*
 * Replaces the SQL Server stored procedure dbo.procGetActiveAlarms so that circuits on T2000
 * controllers are listed among active alarms only while their PowerState setting is 'Enabled'.
 * Rolling back restores the earlier body without that test. Up and Down each pass one raw script,
 * held in a string constant, to MigrationBuilder.Sql. Each script drops the procedure if present
 * and then recreates it, so it runs the same way whether or not the procedure already exists.
 * BuildTargetModel describes the entity model as it stands at this migration, and no table schema
 * is changed here.
 */
#nullable disable
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Galvinia.TraceNetCloud.Data.EntityFramework;

#nullable disable

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Migrations
{
    /// <summary>
    /// The DbContext attribute ties the migration to EFContext, and the Migration attribute gives
    /// the id EF records in its history table once Up has run. EF applies pending migrations in
    /// ascending order of that id, so the id decides where this procedure change falls relative to
    /// other migrations that also touch dbo.procGetActiveAlarms.
    /// </summary>
    [DbContext(typeof(EFContext))]
    [Migration("20241101181109_ExcludeUnmappedT2000CircuitsFromDashboard")]
    public class ExcludeUnmappedT2000CircuitsFromDashboard : Migration
    {
		#region Sql Scripts

        /// <summary>
        /// Script run by Up, made of two batches split by GO: the first drops the procedure if it
        /// exists, and the second creates it, since CREATE PROCEDURE must be the only statement in
        /// its batch. The procedure returns two result sets. The first lists distinct location and
        /// panel pairs, with the controller's id and name standing in when no panel id is present.
        /// The second returns one row per active alarm, with readings, note and report data. The
        /// semicolon after the first SELECT is required because the WITH that follows must begin a
        /// new statement.
        /// </summary>
        internal const string SqlUpdateProc = @"
DROP PROCEDURE IF EXISTS dbo.procGetActiveAlarms
GO

-- =============================================
-- Author:		Alex Sample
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
	, circuitSettings AS (
		SELECT 
			ds.DeviceId AS CircuitId,
			MAX(CASE WHEN ds.SettingType = 'PowerState' THEN ds.CurrentValue END) AS PowerState
		FROM
			dbo.DeviceSetting ds
			JOIN Circuit c ON c.CircuitId = ds.DeviceId
		WHERE 
			ds.EndDate IS NULL
			AND ds.SettingType IN ('PowerState')
		GROUP BY 
			ds.DeviceId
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
		liveCurr.LastUpdatedDate AS [LastCurrentOccurred],
		c.RegistrationStatus,
		c.IsAvailable
	FROM
		dbo.vwCircuitDetails ac
		JOIN dbo.Circuit c ON c.CircuitId = ac.CircuitId
		LEFT JOIN circuitSettings ON circuitSettings.CircuitId = c.CircuitId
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
		ca.AlarmState <> 'Normal'
		AND (ac.[ControllerType] <> 'T2000' OR (ac.[ControllerType] = 'T2000' AND circuitSettings.PowerState = 'Enabled'))
END
GO
";

        /// <summary>
        /// Script run by Down. It matches the Up script except that it has no circuitSettings CTE
        /// or join, and its WHERE ends with the AlarmState test alone. In both scripts the note CTE
        /// numbers each device's notes newest LastUpdatedDate first, and the join keeps Freshness =
        /// 1, giving one latest note per circuit. The OUTER APPLY takes the non-terminated
        /// CircuitAlarmReport row with the highest Id for the alarm's circuit, device index and
        /// type. When there is no such row its columns are left NULL and the alarm row is still
        /// kept.
        /// </summary>
        const string SqlRevertProc = @"
DROP PROCEDURE IF EXISTS dbo.procGetActiveAlarms
GO

-- =============================================
-- Author:		Alex Sample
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
		liveCurr.LastUpdatedDate AS [LastCurrentOccurred],
		c.RegistrationStatus,
		c.IsAvailable
	FROM
		dbo.vwCircuitDetails ac
		JOIN dbo.Circuit c ON c.CircuitId = ac.CircuitId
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

		#endregion

        /// <summary>
        /// Installs the filtered procedure. circuitSettings takes, per circuit, the greatest
        /// current (EndDate NULL) PowerState value. The final WHERE keeps a row when ControllerType
        /// differs from 'T2000', or when it is 'T2000' and that value is 'Enabled'. A T2000 circuit
        /// with no current PowerState row gets NULL from the LEFT JOIN and is dropped. A row whose
        /// ControllerType is NULL is also dropped, since both tests are then unknown. Example: a
        /// T2000 circuit with PowerState 'Disabled' and an active alarm leaves the second result
        /// set, but its location and panel still appear in the first.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // temperatureUnitOverride picks each circuit's display unit in this order: the
            // controller's current TemperatureUnitDisplay value, then its TemperatureUnits value,
            // then the alphabetically greatest Unit among the circuit's temperature live readings.
            // Its WHERE keeps only those two setting types, so a circuit whose controller has
            // neither gets no row there. In that case ts is NULL, no conversion branch matches,
            // and values pass through in their stored units. The inner join to Device with EndDate
            // NULL limits it to circuits that have a current Device row.
            migrationBuilder.Sql(SqlUpdateProc);
       }

        /// <summary>
        /// Puts back the procedure body without the T2000 PowerState test, so after rollback every
        /// circuit with a non-Normal alarm is listed whatever its controller type. In both bodies
        /// the AlarmState &lt;&gt; 'Normal' test also removes circuits with no row in
        /// vwCurrentAlarms, because their NULL AlarmState fails the comparison.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Both scripts convert the alarm threshold and the latest temperature in the same way:
            // they round to one decimal first and convert afterwards, so a result can carry more
            // decimals. Example: a threshold of '25.04' in degC, shown in degF, is ROUND(25.04, 1)
            // = 25.0, then 25.0 * 9 / 5 + 32 = 77, and REPLACE turns the label into '°F'. A
            // reading of 70 degF shown in degC is (70 - 32) * 5 / 9 = 21.11 recurring. A threshold
            // that ISNUMERIC rejects gets a NULL unit.
            migrationBuilder.Sql(SqlRevertProc);
        }

        /// <summary>
        /// Describes the entity model as it stands once this migration is applied, naming entity
        /// types by string so it does not depend on the current CLR classes. Because Up and Down
        /// only run SQL, nothing in this model creates or alters tables for this migration.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // 128 is SQL Server's limit on identifier length, and EF shortens names it derives for
            // keys, indexes and constraints to fit within it.
            modelBuilder
                .HasAnnotation("ProductVersion", "8.0.4")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // Makes identity columns the default value-generation strategy for integer keys in
            // this model. The per-entity UseIdentityColumn calls below state it again for each
            // such key.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);

            // Alarm rows hold a bigint identity key plus state, type, device index and event time.
            // This model gives them no foreign key to a device. AlarmState, AlarmType and
            // ExternalId each get a named single-column index.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.AlarmEF", b =>
                {
                    b.Property<long>("AlarmId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint");

                    // The database assigns AlarmId on insert, so EF reads the generated value back
                    // after saving instead of sending one.
                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("AlarmId"));

                    b.Property<string>("AlarmState")
                        .HasColumnType("nvarchar(48)");

                    b.Property<string>("AlarmType")
                        .HasColumnType("nvarchar(48)");

                    // CreatedBy is capped at 16 characters here and on most entities below.
                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    // byte maps to tinyint, so device indexes range from 0 to 255. The same type
                    // is used for DeviceIndex on settings, live alarms, live readings and
                    // readings.
                    b.Property<byte>("DeviceIndex")
                        .HasColumnType("tinyint");

                    b.Property<DateTimeOffset>("EventDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("ExternalId")
                        .HasColumnType("nvarchar(16)");

                    // Index names are given explicitly, so renaming a property would not change
                    // the database index name.
                    b.HasKey("AlarmId");

                    b.HasIndex(new[] { "AlarmState" }, "IX_Alarm_AlarmState");

                    b.HasIndex(new[] { "AlarmType" }, "IX_Alarm_AlarmType");

                    b.HasIndex(new[] { "ExternalId" }, "IX_Alarm_ExternalId");

                    // No schema is passed, so the table goes into the database's default schema.
                    b.ToTable("Alarm", (string)null);
                });

            // Circuit rows have a Guid key, a required ControllerId and optional LimiterDeviceId
            // and ProcessTagId foreign keys. Their IsAvailable and RegistrationStatus columns are
            // returned by the alarms procedure through its join on dbo.Circuit.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.CircuitEF", b =>
                {
                    // ValueGeneratedOnAdd on a Guid key lets EF supply a value on insert when none
                    // has been set.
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

                    // Discriminator column for the Circuit hierarchy, limited to 8 characters. The
                    // value stored for this type, 'Circuit', is 7 characters long, so any further
                    // value must also fit within 8.
                    b.Property<string>("Discriminator")
                        .IsRequired()
                        .HasMaxLength(8)
                        .HasColumnType("nvarchar(8)");

                    b.Property<bool>("IsAvailable")
                        .HasColumnType("bit");

                    b.Property<string>("LastUpdatedBy")
                        .HasColumnType("nvarchar(max)");

                    // Nullable, so a circuit that has never been updated keeps NULL here, while
                    // CreatedDate is always set.
                    b.Property<DateTimeOffset?>("LastUpdatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<Guid?>("LimiterDeviceId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<Guid?>("ProcessTagId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("RegistrationStatus")
                        .HasColumnType("nvarchar(16)");

                    b.HasKey("CircuitId");

                    b.HasIndex(new[] { "CircuitName" }, "IX_Circuit_Name");

                    b.HasIndex(new[] { "ControllerId" }, "IX_Circuit_ControllerId");

                    b.HasIndex("LimiterDeviceId");

                    b.HasIndex("ProcessTagId");

                    // Declaring the trigger tells EF that the table has one, which it must know to
                    // choose how it saves rows.
                    b.ToTable("Circuit", (string)null, t =>
                        {
                            t.HasTrigger("circuit_alarm_report_onCircuitTableNameUpdate");
                        });

                    b.HasDiscriminator<string>("Discriminator").HasValue("Circuit");

                    // SQL Server rejects an OUTPUT clause without INTO on a table with triggers,
                    // so this setting makes EF read generated values back by another statement.
                    b.HasAnnotation("SqlServer:UseSqlOutputClause", false);
                });

            // Controller rows have a required ControllerType of up to 32 characters, which is the
            // column the procedure compares with 'T2000'. They also have a required
            // NetworkDeviceId and an optional PanelId.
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

                    // Nullable, so a controller may sit in no panel. The procedure substitutes the
                    // controller's id and name wherever the panel id it reads is NULL.
                    b.Property<Guid?>("PanelId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("RegistrationStatus")
                        .HasColumnType("nvarchar(16)");

                    b.HasKey("ControllerId");

                    b.HasIndex(new[] { "Name" }, "IX_Controller_Name");

                    b.HasIndex(new[] { "NetworkDeviceId" }, "IX_Controller_NetworkDeviceId");

                    b.HasIndex(new[] { "PanelId" }, "IX_Controller_PanelId");

                    b.ToTable("Controller", (string)null);
                });

            // DTM has only a Guid key in this model.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.DTMEF", b =>
                {
                    b.Property<Guid>("DtmId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.HasKey("DtmId");

                    b.ToTable("DTM", (string)null);
                });

            // Device rows are keyed by a bigint identity Id, not by DeviceId. DeviceId has only a
            // non-unique index, and StartDate and EndDate bound each row, so one device can have
            // several rows. The procedure's temperatureUnitOverride joins Device on EndDate IS
            // NULL so that only the open row counts.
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

                    // The Guid other tables and the procedure match on, such as Circuit.CircuitId
                    // against Device.DeviceId.
                    b.Property<Guid>("DeviceId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("DeviceType")
                        .HasColumnType("nvarchar(32)");

                    b.Property<DateTimeOffset?>("EndDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("ExternalId")
                        .IsRequired()
                        .HasColumnType("nvarchar(16)");

                    // SerialNumber is required and limited to 8 characters. ExternalId is required
                    // and limited to 16.
                    b.Property<string>("SerialNumber")
                        .IsRequired()
                        .HasColumnType("nvarchar(8)");

                    b.Property<DateTimeOffset>("StartDate")
                        .HasColumnType("datetimeoffset");

                    b.HasKey("Id");

                    b.HasIndex(new[] { "DeviceId" }, "IX_Device_DeviceId");

                    b.HasIndex(new[] { "ExternalId" }, "IX_Device_ExternalId");

                    b.ToTable("Device", (string)null, t =>
                        {
                            // This trigger is declared so that EF saves Device rows without an
                            // OUTPUT clause, as set just below.
                            t.HasTrigger("circuit_alarm_report_onDeviceTableUpdate");
                        });

                    b.HasAnnotation("SqlServer:UseSqlOutputClause", false);
                });

            // Maps a device and SensorIndex to a SensorId over a StartDate to EndDate span. Only
            // SensorId is a foreign key, to Sensor with Restrict. DeviceId is indexed but not
            // linked in this model.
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

                    // int, unlike the tinyint DeviceIndex used elsewhere, so sensor indexes are
                    // not limited to 255.
                    b.Property<int>("SensorIndex")
                        .HasColumnType("int");

                    b.Property<DateTimeOffset>("StartDate")
                        .HasColumnType("datetimeoffset");

                    b.HasKey("Id");

                    b.HasIndex(new[] { "DeviceId" }, "IX_DeviceSensorMapping_DeviceId");

                    b.HasIndex(new[] { "SensorId" }, "IX_DeviceSensorMapping_SensorId");

                    b.ToTable("DeviceSensorMapping", (string)null);
                });

            // Device settings are versioned in the same way as devices: each row carries StartDate
            // and EndDate, and the procedure reads only rows with EndDate NULL. It takes
            // PowerState from the circuit's own DeviceId, and TemperatureUnits or
            // TemperatureUnitDisplay from the controller's DeviceId. The procedure never reads
            // RequestedValue.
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

                    // CurrentValue is text, so the procedure compares it as a string: PowerState
                    // must equal 'Enabled', and unit values must be 'degC' or 'degF' for a
                    // conversion to happen.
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

                    b.HasIndex(new[] { "DeviceId" }, "IX_DeviceSetting_DeviceId");

                    // Indexes on EndDate and StartDate cover the range columns, and every
                    // DeviceSetting read in the procedure filters on EndDate IS NULL.
                    b.HasIndex(new[] { "EndDate" }, "IX_DeviceSetting_EndDate");

                    b.HasIndex(new[] { "StartDate" }, "IX_DeviceSetting_StartDate");

                    b.ToTable("DeviceSetting", (string)null, t =>
                        {
                            // CheckDeviceSettingUniqueCondition is declared so that EF saves this
                            // table without an OUTPUT clause, as set just below.
                            t.HasTrigger("CheckDeviceSettingUniqueCondition");
                        });

                    b.HasAnnotation("SqlServer:UseSqlOutputClause", false);
                });

            // DeviceStatus rows hold a nullable DeviceId plus ExternalId, status type, value and
            // date. They have no index beyond the key.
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

            // FirmwareInfo keeps a separate FirmwareInfoId Guid next to its bigint identity key.
            // FirmwareUpdateProgress stores that Guid rather than Id, though no foreign key links
            // the two in this model.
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

                    // 48 characters hold a hex MD5 digest (32 characters) or a hex SHA-1 digest
                    // (40 characters).
                    b.Property<string>("MD5Hash")
                        .HasColumnType("nvarchar(48)");

                    b.Property<string>("SHA1Hash")
                        .HasColumnType("nvarchar(48)");

                    b.Property<string>("Version")
                        .HasColumnType("nvarchar(80)");

                    b.HasKey("Id");

                    b.HasIndex(new[] { "FileName" }, "IX_FirmwareInfo_FileName");

                    b.HasIndex(new[] { "FirmwareInfoId" }, "IX_FirmwareInfo_FirmwareInfoId");

                    // Called with only the table name, which has the same effect as passing a null
                    // schema.
                    b.ToTable("FirmwareInfo");
                });

            // Each row tracks one firmware update: the device, the firmware, the version, Progress
            // as smallint and Status as int. The start date is required, while the completion date
            // is nullable.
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

                    b.HasIndex(new[] { "DeviceId" }, "IX_FirmwareUpdateProgress_DeviceId");

                    b.HasIndex(new[] { "FirmwareInfoId" }, "IX_FirmwareUpdateProgress_FirmwareInfoId");

                    b.HasIndex(new[] { "VersionNumber" }, "IX_FirmwareUpdateProgress_VersionNumber");

                    b.ToTable("FirmwareUpdateProgress");
                });

            // Iso rows link a DeviceId to a name and to file and thumbnail paths of up to 1028
            // characters, with an index on DeviceId.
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

                    b.HasIndex(new[] { "DeviceId" }, "IX_Iso_DeviceId");

                    b.ToTable("Iso", (string)null);
                });

            // Live alarms are kept per device and device index, and two triggers fire on insert
            // and on update. The procedure reads current alarms through vwCurrentAlarms rather
            // than from this table directly.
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

                    // Set for the same reason as on Circuit: with triggers on the table, an OUTPUT
                    // clause without INTO would fail.
                    b.HasAnnotation("SqlServer:UseSqlOutputClause", false);
                });

            // Holds the latest reading per device. The procedure joins rows with ReadingType
            // 'Temperature' or 'Current' and DeviceIndex 0, and uses the Unit values 'degC' and
            // 'degF' to decide on temperature conversion.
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

                    // Value is float, which matches the procedure's CAST AS FLOAT before ROUND.
                    b.Property<double>("Value")
                        .HasColumnType("float");

                    b.HasKey("LiveReadingId");

                    b.ToTable("LiveReading", (string)null);
                });

            // LiveSystemAlert uses an int identity key, whose ids stop at 2,147,483,647, while
            // SystemAlert uses bigint.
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

            // Location has a required Name with a unique index, so two locations cannot share a
            // name. The index has no explicit name, so EF's naming convention supplies one.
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

            // Message rows store sender, recipient, subject, timestamps and a Data body of
            // unbounded length. They have no index beyond the key.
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

            // NetworkDevice has a required DeviceType, firmware details, availability and an
            // optional LocationId foreign key.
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

            // Notes feed the procedure's note CTE, which takes the most recent note per DeviceId.
            // The DeviceId index covers that partition column.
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

                    // Nullable. In the procedure's descending order, a note with a NULL
                    // LastUpdatedDate ranks after dated notes for the same device.
                    b.Property<DateTimeOffset?>("LastUpdatedDate")
                        .HasColumnType("datetimeoffset");

                    b.Property<string>("NoteText")
                        .HasColumnType("nvarchar(max)");

                    b.HasKey("NoteId");

                    b.HasIndex(new[] { "DeviceId" }, "IX_Notes_DeviceId");

                    b.ToTable("Notes", (string)null);
                });

            // Panel is the root of a table-per-hierarchy mapping: every panel type below shares
            // the Panel table and is told apart by the Discriminator column.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF", b =>
                {
                    b.Property<Guid>("PanelId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("CreatedBy")
                        .HasColumnType("nvarchar(16)");

                    b.Property<DateTimeOffset>("CreatedDate")
                        .HasColumnType("datetimeoffset");

                    // 21 characters. The longest discriminator value below, 'GenesisPanel485EF',
                    // has 17.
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

                    // Rows saved as the base PanelEF store 'Panel'.
                    b.HasDiscriminator<string>("Discriminator").HasValue("Panel");

                    // With TPH, subtypes add their own columns to the same table, as GenesisPanel
                    // does with ExternalId.
                    b.UseTphMappingStrategy();
                });

            // ProcessTag has a required, unique Name and an optional TerminateDate, and circuits
            // may point at one.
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

            // Reading stores ReadingType and Unit as text and ExternalId as nvarchar(16).
            // ReadingHistory below stores all three as numbers.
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

            // History rows are compact: ReadingType and Unit are tinyint codes and ExternalId is a
            // bigint. This model gives no mapping from those codes to names.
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

                    // Named composite index over ExternalId, ReadingType, DeviceIndex and
                    // OccurredAt, in that order. Lookups that fix the leading columns and range
                    // over OccurredAt can seek on it.
                    b.HasIndex(new[] { "ExternalId", "ReadingType", "DeviceIndex", "OccurredAt" }, "IX_ReadingHistory_ExternalId_ReadingType_DeviceIndex_OccurredAt");

                    // A second index over the same four columns carries ReadingValue and Unit as
                    // included columns, so a query can read them from the index without touching
                    // the table.
                    SqlServerIndexBuilderExtensions.IncludeProperties(b.HasIndex(new[] { "ExternalId", "ReadingType", "DeviceIndex", "OccurredAt" }), new[] { "ReadingValue", "Unit" });

                    b.ToTable("ReadingHistory", (string)null);
                });

            // Sensor has a required name and type, availability, and a RegistrationStatus of up to
            // 32 characters. DeviceSensorMapping refers to it.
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

            // SystemAlert has the same alert columns as LiveSystemAlert, minus the last-updated
            // pair, and is keyed by bigint.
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

            // SystemSnapshot has a Guid key, a name, a color, icon text of unbounded length and a
            // required Timestamp.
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

            // Each subtype below only sets its discriminator value. Rows saved as AccutronPanelEF
            // store 'AccutronPanel'.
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

                    // Unlike the other subtypes, this stored value keeps the EF suffix, so SQL
                    // that filters on Discriminator must use 'GenesisPanel485EF' exactly as
                    // written.
                    b.HasDiscriminator().HasValue("GenesisPanel485EF");
                });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.GenesisPanelEF", b =>
                {
                    b.HasBaseType("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF");

                    // ExternalId belongs to GenesisPanel only. In the shared Panel table it stays
                    // NULL for every other panel type.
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

            // Relationships are configured in a second pass, after all entity types have been
            // declared.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.CircuitEF", b =>
                {
                    // Required link to the owning controller, with the inverse collection
                    // Circuits. Restrict means deleting a controller that still has circuits fails
                    // rather than cascading.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", "Controller")
                        .WithMany("Circuits")
                        .HasForeignKey("ControllerId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    // A second, optional reference to ControllerEF through LimiterDeviceId. It has
                    // no inverse collection, which keeps it distinct from the owning Controller
                    // link.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", "LimiterDevice")
                        .WithMany()
                        .HasForeignKey("LimiterDeviceId");

                    // Optional. No delete behavior is set, so EF's default for optional
                    // relationships applies.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ProcessTagEF", "ProcessTag")
                        .WithMany()
                        .HasForeignKey("ProcessTagId");

                    b.Navigation("Controller");

                    b.Navigation("LimiterDevice");

                    b.Navigation("ProcessTag");
                });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", b =>
                {
                    // Every controller requires a network device. Restrict blocks deleting a
                    // network device that controllers still use.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NetworkDeviceEF", "NetworkDevice")
                        .WithMany()
                        .HasForeignKey("NetworkDeviceId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    // Optional panel, with the inverse collection Controllers on PanelEF.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF", "Panel")
                        .WithMany("Controllers")
                        .HasForeignKey("PanelId");

                    b.Navigation("NetworkDevice");

                    b.Navigation("Panel");
                });

            // The sensor link is required, with Restrict: a sensor that any DeviceSensorMapping
            // row still refers to cannot be deleted.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.DeviceSensorMappingEF", b =>
                {
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.SensorEF", "Sensor")
                        .WithMany()
                        .HasForeignKey("SensorId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.Navigation("Sensor");
                });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NetworkDeviceEF", b =>
                {
                    // Optional location for a network device, with no inverse collection on
                    // LocationEF.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.LocationEF", "Location")
                        .WithMany()
                        .HasForeignKey("LocationId");

                    b.Navigation("Location");
                });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF", b =>
                {
                    // Optional network device for a panel. It is declared on the root type, so
                    // every panel subtype inherits it.
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NetworkDeviceEF", "NetworkDevice")
                        .WithMany()
                        .HasForeignKey("NetworkDeviceId");

                    b.Navigation("NetworkDevice");
                });

            // Declares Circuits as the inverse of CircuitEF.Controller.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", b =>
                {
                    b.Navigation("Circuits");
                });

            // Declares Controllers as the inverse of ControllerEF.Panel.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF", b =>
                {
                    b.Navigation("Controllers");
                });
#pragma warning restore 612, 618
        }
    }
}
