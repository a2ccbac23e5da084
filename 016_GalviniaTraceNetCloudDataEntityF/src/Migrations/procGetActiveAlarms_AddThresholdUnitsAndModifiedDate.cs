/*
 * Replaces the SQL Server stored procedure dbo.procGetActiveAlarms so that its alarm result set
 * also returns AlarmThresholdUnit and AlarmThresholdUpdatedDate from dbo.vwCurrentAlarms, and can
 * restore the shorter column list on rollback. Up and Down both start with the same guarded drop
 * script and then run their own CREATE PROCEDURE text, in that order. That order is required
 * because a procedure cannot be created while one of the same name exists. BuildTargetModel runs
 * no SQL. Through EF Core's string-keyed model builder, it describes the entities, column types,
 * indexes, triggers, inheritance mapping and relationships the model holds once this migration is
 * applied.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

#nullable disable

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Migrations;

/// <summary>
/// The DbContext attribute binds this migration to EFContext, and the Migration attribute supplies
/// the ID that EF Core records in its history table. Up runs when the migration is applied and Down
/// when it is reverted, each through the MigrationBuilder passed in.
/// </summary>
[DbContext(typeof(EFContext))]
[Migration("20240821225851_procGetActiveAlarms_AddThresholdUnitsAndModifiedDate")]
public class procGetActiveAlarms_AddThresholdUnitsAndModifiedDate : Migration
{
    /// <summary>
    /// Looks the procedure up in sys.objects with type P (T-SQL procedure) or PC (CLR procedure)
    /// and drops it only when found, so the script succeeds whether or not the procedure exists.
    /// That is what lets both Up and Down begin with it. EF Core's SQL Server migrations treat the
    /// trailing GO line as a batch separator and do not send it to the server.
    /// </summary>
    private const string SqlDropProc = @"
IF EXISTS (SELECT 1 FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[procGetActiveAlarms]') AND type IN (N'P', N'PC'))
BEGIN
    DROP PROCEDURE [dbo].[procGetActiveAlarms];
END
GO";

    /// <summary>
    /// Produces two result sets. The first lists each distinct location and panel pair across
    /// vwCircuitDetails. Its PanelId falls back to ControllerId when the circuit has no panel, and
    /// its PanelName falls back to ControllerName when the panel is missing or unnamed. For
    /// example, a circuit with PanelId NULL, ControllerId C and ControllerName Ctl-1 yields PanelId
    /// C and PanelName Ctl-1. The semicolon ending that SELECT is needed because a WITH clause must
    /// follow a terminated statement. The second result set holds one row per alarmed circuit,
    /// joined to its latest note and latest temperature reading.
    /// </summary>
    private const string SqlCreateProc = @"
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
GO";
    /// <summary>
    /// Holds the query that Down restores. It matches SqlCreateProc except that the second result
    /// set goes from ca.[AlarmThreshold] straight to ca.[Count], without AlarmThresholdUnit and
    /// AlarmThresholdUpdatedDate. Each string carries the whole query, so an edit to the shared
    /// CTEs, joins or filter in one string does not reach the other.
    /// </summary>
    private const string SqlRevertProc = @"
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

    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // Drops first because CREATE PROCEDURE fails when the name is already taken. The two
        // scripts go in separate Sql calls because CREATE PROCEDURE must be the only statement in
        // its batch. Passing false for suppressTransaction keeps both commands inside the
        // migration's transaction, so a failed create also undoes the drop.
        migrationBuilder.Sql(SqlDropProc, false);
        // In the new procedure's second result set, RecentReadings numbers each device's
        // Temperature readings at DeviceIndex 0 from newest LastUpdatedDate down, and the join
        // keeps rn = 1. The note CTE does the same for Notes through Freshness = 1. SQL Server
        // sorts NULL lowest, so an undated note ranks after every dated one. Between rows with
        // equal timestamps, the engine decides which one gets 1. Both CTEs join on DeviceId =
        // CircuitId, so a circuit without notes or readings keeps its row, with those columns
        // NULL.
        migrationBuilder.Sql(SqlCreateProc, false);
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // Reuses the guarded drop, which also succeeds when the procedure is already absent.
        migrationBuilder.Sql(SqlDropProc, false);
        // The OUTER APPLY picks, per alarm, the CircuitAlarmReport row with the highest Id that
        // has IsTerminated = 0 and matches the alarm's CircuitId, DeviceIndex and AlarmType. When
        // no row matches, the car columns are NULL. The filter ca.AlarmState <> 'Normal' also
        // removes circuits that have no vwCurrentAlarms row, because comparing NULL yields
        // unknown. The same logic holds in the version Up installs.
        migrationBuilder.Sql(SqlRevertProc, false);
    }

    /// <inheritdoc />
    protected override void BuildTargetModel(ModelBuilder modelBuilder)
    {
        // Describes the model EF Core expects once this migration is applied. The annotations
        // record the EF Core version the model was built with and SQL Server's 128-character
        // identifier limit, which bounds the length of key, index and constraint names.
        modelBuilder
            .HasAnnotation("ProductVersion", "8.0.4")
            .HasAnnotation("Relational:MaxIdentifierLength", 128);

        // Makes IDENTITY with seed 1 and increment 1 the default generation strategy for integer
        // keys. Under it, the first rows inserted into a table get 1, then 2, then 3.
        SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder, 1L, 1);

        // Alarm rows carry a bigint identity key, free-text state and type, and an ExternalId.
        // Each of those three text columns has its own non-unique index.
        modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.AlarmEF", b =>
            {
                b.Property<long>("AlarmId")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("bigint");

                // Sets the key's IDENTITY seed and step explicitly to 1 and 1, the same values as
                // the model-wide default. The other bigint and int keys below repeat this call.
                SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("AlarmId"), 1L, 1);

                // With nullable reference types disabled and no IsRequired call, this and every
                // other string column without IsRequired is mapped as nullable.
                b.Property<string>("AlarmState")
                    .HasColumnType("nvarchar(48)");

                b.Property<string>("AlarmType")
                    .HasColumnType("nvarchar(48)");

                b.Property<string>("CreatedBy")
                    .HasColumnType("nvarchar(16)");

                b.Property<DateTimeOffset>("CreatedDate")
                    .HasColumnType("datetimeoffset");

                // A byte property maps to tinyint, so DeviceIndex only holds 0 through 255.
                // Storing 256 or more is impossible from this property.
                b.Property<byte>("DeviceIndex")
                    .HasColumnType("tinyint");

                b.Property<DateTimeOffset>("EventDate")
                    .HasColumnType("datetimeoffset");

                b.Property<string>("ExternalId")
                    .HasColumnType("nvarchar(16)");

                b.HasKey("AlarmId");

                // The explicit database names replace EF Core's default index naming, so queries,
                // scripts or hints that refer to IX_Alarm_* rely on these exact names.
                b.HasIndex("AlarmState")
                    .HasDatabaseName("IX_Alarm_AlarmState");

                b.HasIndex("AlarmType")
                    .HasDatabaseName("IX_Alarm_AlarmType");

                b.HasIndex("ExternalId")
                    .HasDatabaseName("IX_Alarm_ExternalId");

                b.ToTable("Alarm");
            });

        // Circuit shares its table with any subtypes through the Discriminator column. The Guid
        // key is value-generated on add, so EF Core supplies a Guid on the client when the
        // property is left at its default on insert.
        modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.CircuitEF", b =>
            {
                b.Property<Guid>("CircuitId")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("uniqueidentifier");

                b.Property<string>("CircuitName")
                    .HasColumnType("nvarchar(1028)");

                b.Property<int>("CircuitNumber")
                    .HasColumnType("int");

                // A non-nullable Guid, so every circuit must name a controller. The required,
                // restrict-on-delete relationship that uses it is configured further down.
                b.Property<Guid>("ControllerId")
                    .HasColumnType("uniqueidentifier");

                b.Property<string>("CreatedBy")
                    .HasColumnType("nvarchar(16)");

                b.Property<DateTimeOffset>("CreatedDate")
                    .HasColumnType("datetimeoffset");

                // The discriminator is NOT NULL and limited to 8 characters. The only value
                // configured for this hierarchy, Circuit, takes 7 of them.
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

                // Nullable, so the second link from a circuit to a controller is optional. It
                // shares the Controller table with the required ControllerId link but has no
                // inverse collection.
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

                // HasTrigger does not create the trigger. It only tells EF Core that the table has
                // one, which is what the output-clause annotation below responds to.
                b.ToTable("Circuit", t =>
                    {
                        t.HasTrigger("circuit_alarm_report_onCircuitTableNameUpdate");
                    });

                b.HasDiscriminator<string>("Discriminator").HasValue("Circuit");

                // EF Core's SQL Server provider by default reads values back on save with an
                // OUTPUT clause, which SQL Server rejects on tables with triggers unless it writes
                // INTO a table. Turning the annotation off makes EF use a different statement
                // shape for Circuit.
                b.HasAnnotation("SqlServer:UseSqlOutputClause", false);
            });

        // Controller is keyed by Guid. It points to a required network device and an optional
        // panel, and has Name, NetworkDeviceId and PanelId each indexed under explicit names.
        modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", b =>
            {
                b.Property<Guid>("ControllerId")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("uniqueidentifier");

                b.Property<string>("ControllerSubType")
                    .HasColumnType("nvarchar(32)");

                // ControllerType is the one string here marked IsRequired, so it is NOT NULL,
                // while ControllerSubType beside it may be NULL.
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

                // A non-nullable Guid, so every controller must belong to a network device.
                // Deleting that device is restricted while controllers still reference it.
                b.Property<Guid>("NetworkDeviceId")
                    .HasColumnType("uniqueidentifier");

                // Nullable, so a controller can exist without a panel. vwCircuitDetails exposes
                // this case, and the procedure then falls back to the controller's id and name.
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

                b.ToTable("Controller");
            });

        // DTM has only its Guid key, with no other mapped columns.
        modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.DTMEF", b =>
            {
                b.Property<Guid>("DtmId")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("uniqueidentifier");

                b.HasKey("DtmId");

                b.ToTable("DTM");
            });

        // Device rows have their own bigint identity Id, separate from the DeviceId Guid. The
        // DeviceId index is not unique, so several rows may share a DeviceId, each with its own
        // StartDate and optional EndDate.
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

                // ExternalId (up to 16 characters) and SerialNumber (up to 8) are the only
                // required columns, so inserting a Device without either fails with a NOT NULL
                // violation.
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

                // A trigger is declared on Device, so OUTPUT is switched off below for the same
                // reason as on Circuit.
                b.ToTable("Device", t =>
                    {
                        t.HasTrigger("circuit_alarm_report_onDeviceTableUpdate");
                    });

                b.HasAnnotation("SqlServer:UseSqlOutputClause", false);
            });

        // Maps a device to a sensor at a SensorIndex over a StartDate to optional EndDate span.
        // Only SensorId is a foreign key. DeviceId is an indexed Guid with no relationship in this
        // model.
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

                // SensorIndex is an int, unlike the tinyint DeviceIndex used by the other tables,
                // so its range is not limited to 0 through 255.
                b.Property<int>("SensorIndex")
                    .HasColumnType("int");

                b.Property<DateTimeOffset>("StartDate")
                    .HasColumnType("datetimeoffset");

                b.HasKey("Id");

                b.HasIndex("DeviceId")
                    .HasDatabaseName("IX_DeviceSensorMapping_DeviceId");

                b.HasIndex("SensorId")
                    .HasDatabaseName("IX_DeviceSensorMapping_SensorId");

                b.ToTable("DeviceSensorMapping");
            });

        // Each DeviceSetting row pairs a RequestedValue with a CurrentValue for one device,
        // DeviceIndex and SettingType, both stored as text up to 1028 characters with an optional
        // unit, over a StartDate to optional EndDate span.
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

                // StartDate and EndDate each get a single-column index rather than one composite
                // index, so a filter on both dates can use only one of them directly.
                b.HasIndex("EndDate")
                    .HasDatabaseName("IX_DeviceSetting_EndDate");

                b.HasIndex("StartDate")
                    .HasDatabaseName("IX_DeviceSetting_StartDate");

                // The declared trigger means inserts and updates to DeviceSetting also run that
                // trigger's logic, and any error it raises fails the SaveChanges call. OUTPUT is
                // disabled below for the same reason as on Circuit.
                b.ToTable("DeviceSetting", t =>
                    {
                        t.HasTrigger("CheckDeviceSettingUniqueCondition");
                    });

                b.HasAnnotation("SqlServer:UseSqlOutputClause", false);
            });

        // DeviceStatus is a typed log of StatusType and Value per StatusDate. DeviceId is nullable
        // and has no foreign key, and no index exists beyond the primary key.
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

                b.ToTable("DeviceStatus");
            });

        // FirmwareInfo is keyed by its bigint identity Id. Its FirmwareInfoId Guid is indexed but
        // not unique. Hash values are kept as text up to 48 characters.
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

                // FirmwareUpdateProgress stores the same kind of Guid in its own FirmwareInfoId,
                // but the model declares no relationship between the two, so the database enforces
                // no link.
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

        // FirmwareUpdateProgress rows track one device's update, with DeviceId, FirmwareInfoId and
        // VersionNumber each separately indexed.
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

                // Progress is a short mapped to smallint (−32768 to 32767). Status is an int, so
                // any enum or code it stands for is stored as a number.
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

        // Iso stores file and thumbnail paths and a name, each up to 1028 characters, for a
        // device. DeviceId is indexed but carries no foreign key.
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

                b.ToTable("Iso");
            });

        // LiveAlarm is the table the current-alarm view and the CircuitAlarmReport rows read by
        // the procedure are built around. Its bigint identity key LiveAlarmId appears in the
        // procedure output.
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

                // Both declared triggers fire on writes to LiveAlarm. Inserting or updating a
                // LiveAlarm through EF therefore also runs them inside the same save.
                b.ToTable("LiveAlarm", t =>
                    {
                        t.HasTrigger("circuit_alarm_report_onInsert");

                        t.HasTrigger("circuit_alarm_report_onUpdate");
                    });

                // With triggers present and OUTPUT off, EF Core reads the new LiveAlarmId back
                // through another statement after the insert instead of through an OUTPUT clause.
                b.HasAnnotation("SqlServer:UseSqlOutputClause", false);
            });

        // LiveReading is the source of the procedure's RecentReadings CTE, which keeps only
        // ReadingType Temperature at DeviceIndex 0 and takes the newest row by LastUpdatedDate.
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

                // DeviceIndex is tinyint. The procedure's filter DeviceIndex = 0 selects the first
                // index of each device.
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

                // Value is a double mapped to float, an 8-byte binary floating point, so decimal
                // readings may not round-trip exactly.
                b.Property<double>("Value")
                    .HasColumnType("float");

                b.HasKey("LiveReadingId");

                // No trigger is declared on LiveReading, so EF keeps the default OUTPUT-based
                // read-back for it.
                b.ToTable("LiveReading");
            });

        // LiveSystemAlert is keyed by an int identity rather than bigint, so its ids top out at
        // 2,147,483,647. It also carries LastUpdatedBy and LastUpdatedDate, which SystemAlert
        // lacks.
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

                b.ToTable("LiveSystemAlert");
            });

        // Location names are required and covered by a unique index, so a second location with an
        // existing name fails on insert or update. With no explicit name, the index takes EF
        // Core's default IX_Location_Name.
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

                // TerminateDate is nullable, and no filter or index in this model uses it.
                b.Property<DateTimeOffset?>("TerminateDate")
                    .HasColumnType("datetimeoffset");

                b.HasKey("LocationId");

                b.HasIndex("Name")
                    .IsUnique();

                b.ToTable("Location");
            });

        // Message stores its Data payload as nvarchar(max), and the sender, receiver and
        // timestamps in separate columns. Only the key is indexed.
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

                b.ToTable("Message");
            });

        // NetworkDevice links optionally to a Location through a nullable LocationId. That link's
        // index keeps EF Core's default name because none is given.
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

                // Nullable, so a network device may have no location.
                b.Property<Guid?>("LocationId")
                    .HasColumnType("uniqueidentifier");

                b.Property<string>("Name")
                    .HasColumnType("nvarchar(1028)");

                b.HasKey("NetworkDeviceId");

                b.HasIndex("LocationId");

                b.ToTable("NetworkDevice");
            });

        // The Notes CTE in the procedure reads this table. It takes the newest note per DeviceId,
        // matched against CircuitId, ranked by LastUpdatedDate.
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

                // LastUpdatedDate is nullable. In the procedure's descending sort, a note with
                // NULL here ranks after all dated notes of the same device.
                b.Property<DateTimeOffset?>("LastUpdatedDate")
                    .HasColumnType("datetimeoffset");

                b.Property<string>("NoteText")
                    .HasColumnType("nvarchar(max)");

                b.HasKey("NoteId");

                b.HasIndex("DeviceId")
                    .HasDatabaseName("IX_Notes_DeviceId");

                b.ToTable("Notes");
            });

        // Panel is the root of a table-per-hierarchy mapping: all panel subtypes below are stored
        // in the Panel table and told apart by Discriminator.
        modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF", b =>
            {
                b.Property<Guid>("PanelId")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("uniqueidentifier");

                b.Property<string>("CreatedBy")
                    .HasColumnType("nvarchar(16)");

                b.Property<DateTimeOffset>("CreatedDate")
                    .HasColumnType("datetimeoffset");

                // The discriminator is required and limited to 21 characters. The longest value
                // configured below, GenesisPanel485EF, has 17, so any new subtype value must stay
                // within 21.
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

                b.ToTable("Panel");

                // Rows of the base PanelEF type itself are stored with Discriminator Panel.
                b.HasDiscriminator<string>("Discriminator").HasValue("Panel");

                // UseTphMappingStrategy makes the table-per-hierarchy layout explicit, so
                // subtype-only properties such as GenesisPanelEF's ExternalId become nullable
                // columns of Panel.
                b.UseTphMappingStrategy();
            });

        // ProcessTag names are required and covered by a unique index, so a duplicate name fails
        // the same way as on Location. The link from Circuit to ProcessTag is optional.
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

        // Reading keeps ReadingType and Unit as text and ExternalId as nvarchar(16). The model
        // defines no index on it beyond the key.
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

                b.ToTable("Reading");
            });

        // ReadingHistory stores the same kind of data more compactly. ExternalId is a bigint and
        // ReadingType and Unit are tinyint codes, so values copied from Reading need converting
        // between the two forms.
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

                // ReadingValue is float, like Reading.Value, with the same binary rounding.
                b.Property<double>("ReadingValue")
                    .HasColumnType("float");

                b.Property<byte>("Unit")
                    .HasColumnType("tinyint");

                b.HasKey("ReadingId");

                // The composite index is ordered ExternalId, ReadingType, DeviceIndex, OccurredAt.
                // Queries that fix the first three and range over OccurredAt can seek on it, while
                // a filter on OccurredAt alone cannot.
                b.HasIndex("ExternalId", "ReadingType", "DeviceIndex", "OccurredAt")
                    .HasDatabaseName("IX_ReadingHistory_ExternalId_ReadingType_DeviceIndex_OccurredAt");

                // INCLUDE adds ReadingValue and Unit to the index leaf. A lookup that returns only
                // those two columns plus the key columns is answered from the index without
                // reading the table.
                SqlServerIndexBuilderExtensions.IncludeProperties(b.HasIndex("ExternalId", "ReadingType", "DeviceIndex", "OccurredAt"), new[] { "ReadingValue", "Unit" });

                b.ToTable("ReadingHistory");
            });

        // Sensor requires SensorName and SensorType. DeviceSensorMapping refers to it with a
        // restricted delete, so a sensor cannot be deleted while mappings point at it.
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

        // SystemAlert has the same alert columns as LiveSystemAlert but a bigint key and no
        // last-updated columns. The model defines no link between the two tables.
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

                b.ToTable("SystemAlert");
            });

        // SystemSnapshot is keyed by a client-generated Guid. It keeps Icon as nvarchar(max) and
        // Color as text up to 32 characters.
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

        // Each subtype below adds no table of its own. It only sets the Discriminator value its
        // rows carry in the Panel table.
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

                // The stored value is GenesisPanel485EF, ending in EF unlike the other values
                // here, and rows are matched against that exact string.
                b.HasDiscriminator().HasValue("GenesisPanel485EF");
            });

        modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.GenesisPanelEF", b =>
            {
                b.HasBaseType("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF");

                // ExternalId exists only on GenesisPanelEF. In the shared Panel table it is a
                // nullable column that stays NULL for the other panel types.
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

        // Circuit has two links to Controller. ControllerId is required and paired with
        // Controller.Circuits. LimiterDeviceId is optional and has no inverse.
        modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.CircuitEF", b =>
            {
                // Restrict means the database refuses to delete a controller that still has
                // circuits, so those circuits must be removed or reassigned first.
                b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", "Controller")
                    .WithMany("Circuits")
                    .HasForeignKey("ControllerId")
                    .OnDelete(DeleteBehavior.Restrict)
                    .IsRequired();

                // This optional link takes EF Core's default delete behavior for optional
                // relationships, so the database constraint does not cascade.
                b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", "LimiterDevice")
                    .WithMany()
                    .HasForeignKey("LimiterDeviceId");

                // Optional, so a circuit may have no process tag.
                b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ProcessTagEF", "ProcessTag")
                    .WithMany()
                    .HasForeignKey("ProcessTagId");

                b.Navigation("Controller");

                b.Navigation("LimiterDevice");

                b.Navigation("ProcessTag");
            });

        // Every controller must reference an existing network device, and the panel reference may
        // be NULL.
        modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", b =>
            {
                // Restrict blocks deleting a network device while controllers still reference it.
                b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NetworkDeviceEF", "NetworkDevice")
                    .WithMany()
                    .HasForeignKey("NetworkDeviceId")
                    .OnDelete(DeleteBehavior.Restrict)
                    .IsRequired();

                // Paired with Panel.Controllers, so loading a panel with that navigation yields
                // every controller whose PanelId equals it.
                b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF", "Panel")
                    .WithMany("Controllers")
                    .HasForeignKey("PanelId");

                b.Navigation("NetworkDevice");

                b.Navigation("Panel");
            });

        // A mapping must reference an existing sensor, and restrict delete keeps the sensor while
        // mappings remain.
        modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.DeviceSensorMappingEF", b =>
            {
                b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.SensorEF", "Sensor")
                    .WithMany()
                    .HasForeignKey("SensorId")
                    .OnDelete(DeleteBehavior.Restrict)
                    .IsRequired();

                b.Navigation("Sensor");
            });

        // Optional link from network device to Location, with no inverse collection on Location.
        modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NetworkDeviceEF", b =>
            {
                b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.LocationEF", "Location")
                    .WithMany()
                    .HasForeignKey("LocationId");

                b.Navigation("Location");
            });

        // The Panel table's NetworkDeviceId is an optional foreign key shared by all panel
        // subtypes.
        modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF", b =>
            {
                b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NetworkDeviceEF", "NetworkDevice")
                    .WithMany()
                    .HasForeignKey("NetworkDeviceId");

                b.Navigation("NetworkDevice");
            });

        // Declares the inverse collection Circuits, filled from Circuit's required ControllerId
        // link.
        modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", b =>
            {
                b.Navigation("Circuits");
            });

        // Declares the inverse collection Controllers, filled from Controller's optional PanelId
        // link.
        modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF", b =>
            {
                b.Navigation("Controllers");
            });
    }
}
