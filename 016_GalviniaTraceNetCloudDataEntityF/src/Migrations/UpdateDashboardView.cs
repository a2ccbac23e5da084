/*
 * Rewrites the vwCurrentAlarms view as a migration and records the EF model snapshot that belongs
 * with it. Up runs _sqlUp, which drops the view if it exists and recreates it so that circuit,
 * controller and panel columns come from vwCircuitDetails. Down runs _sqlDown, which recreates the
 * view from direct joins on Device, Circuit, Controller and Panel. Both scripts return the same
 * column names and apply the same alarm filters and threshold lookup. BuildTargetModel only
 * describes entities, keys, indexes, triggers and relationships for the migration tooling and
 * issues no SQL.
 */
using System;
using Galvinia.TraceNetCloud.Data.EntityFramework;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.SqlServer.Metadata;

#nullable disable

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Migrations
{
    /// <summary>
    /// DbContext binds this migration to EFContext. The Migration identifier is what EF sorts on to
    /// order migrations, and it is the value written to the migrations history table once the
    /// migration is applied.
    /// </summary>
    [DbContext(typeof(EFContext))]
    [Migration("20240410225152_UpdateDashboardView")]
    public class UpdateDashboardView : Migration
    {
        /// <summary>
        /// Down runs this script to rebuild vwCurrentAlarms on direct base-table joins. The IF
        /// EXISTS guard makes the drop do nothing when the view is absent. The GO that follows ends
        /// the batch, because SQL Server requires CREATE VIEW to be the first statement in its
        /// batch, and EF's SQL Server migrations split Sql() text on GO lines and run each piece
        /// separately. WITH SCHEMABINDING requires the two-part dbo. names used throughout, and it
        /// blocks changes to referenced columns while the view exists.
        /// </summary>
        private static readonly string _sqlDown = @"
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
        /// Up runs this script, which has the same guard, GO and create layout as _sqlDown but
        /// reads panel, controller and circuit columns from vwCircuitDetails and reaches
        /// NetworkDevice through cd.BridgeId. A schema-bound view can only reference views that are
        /// themselves schema-bound, so vwCircuitDetails must exist in that form first, and it can't
        /// be dropped while this view exists. Both scripts group by every selected source column,
        /// including LiveAlarmId and ds.CurrentValue. Count is therefore the number of joined rows
        /// with identical grouped values, which exceeds 1 only when a join duplicates a row.
        /// </summary>
        private static readonly string _sqlUp = @"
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
	,cd.PanelId
	,cd.PanelName
	,cd.ControllerId
	,cd.[ControllerType]
	,cd.ControllerName
	,cd.CircuitId
	,cd.[CircuitName]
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
	JOIN [dbo].[vwCircuitDetails] cd ON cd.CircuitId = la.DeviceId
	JOIN dbo.[NetworkDevice] nd ON nd.NetworkDeviceId = cd.BridgeId
	JOIN dbo.[Location] location ON location.LocationId = nd.LocationId
	LEFT JOIN dbo.DeviceSetting loto ON loto.DeviceId = cd.CircuitId AND loto.SettingType = 'LockoutTagOut' AND loto.EndDate IS NULL AND loto.CurrentValue IN ('On', 'true')
	LEFT JOIN dbo.DeviceSetting disabled ON disabled.DeviceId = cd.CircuitId AND disabled.SettingType = 'PowerState' AND disabled.EndDate IS NULL AND disabled.CurrentValue LIKE '%Disabled%'
	LEFT JOIN dbo.DeviceSetting ds ON ds.DeviceId = cd.CircuitId AND ds.EndDate IS NULL AND 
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
	,cd.PanelId
	,cd.PanelName
	,cd.ControllerId
	,cd.[ControllerType]
	,cd.[ControllerName]
	,cd.CircuitId
	,cd.[CircuitName]
	,la.LiveAlarmId
	,la.LastUpdatedDate
	,la.[AlarmType]
	,la.[DeviceIndex]
	,la.[AlarmState]
	,ds.CurrentValue
GO";
        /// <summary>
        /// Applies _sqlUp. In the resulting view a LiveAlarm row appears only when its AlarmState
        /// isn't 'Normal' and its AlarmType isn't 'None'. Its circuit also must not have an open
        /// (EndDate IS NULL) LockoutTagOut setting of 'On' or 'true', nor an open PowerState
        /// setting containing 'Disabled'. The loto and disabled LEFT JOINs, paired with their
        /// SettingId IS NULL tests, work as not-exists checks, so they remove rows without
        /// multiplying the ones they keep.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // AlarmThreshold comes from the ds LEFT JOIN, whose CASE pairs each of eight alarm
            // types with one setting type. For example, a 'CurrentHigh' alarm on a circuit whose
            // open 'CurrentHighAlarm' setting has CurrentValue '30' shows '30'. An alarm type
            // outside the listed pairs, or a circuit with no matching open setting, leaves
            // ds.CurrentValue NULL, and the column then shows '--'.
            migrationBuilder.Sql(_sqlUp);
        }

        /// <summary>
        /// Applies _sqlDown, which resolves the hierarchy through inner joins. The alarm's DeviceId
        /// must match a Device row with no EndDate and also a Circuit whose RegistrationStatus is
        /// 'Configured'. That circuit's Controller, the controller's NetworkDevice and the device's
        /// Location must then all exist. An alarm missing any of these links is absent from the
        /// view.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Panel is LEFT JOINed in _sqlDown, so a controller without a panel still lists its
            // alarms, and ISNULL reports the controller's id and name in place of the panel's. For
            // example, a controller with PanelId NULL, ControllerId X and Name 'C1' yields PanelId
            // X and PanelName 'C1'.
            migrationBuilder.Sql(_sqlDown);
        }

        /// <summary>
        /// Rebuilds the model as it stands after this migration; EF compares it with the current
        /// model when it generates the next migration. Entities and properties are named by strings
        /// rather than CLR types. Nothing here changes the database.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // 128 is SQL Server's identifier length limit; EF truncates generated names for keys,
            // indexes and constraints to fit it.
            modelBuilder
                .HasAnnotation("ProductVersion", "7.0.11")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // Sets the model-wide default for identity columns: seed 1, increment 1. Each long key
            // below applies the same seed and increment to its own property as well.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder, 1L, 1);

            // Alarm carries AlarmState, AlarmType and DeviceIndex like LiveAlarm, but it has no
            // DeviceId. Each of its three single-column indexes is given an explicit database
            // name.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.AlarmEF", b =>
                {
                    b.Property<long>("AlarmId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint");

                    // Makes AlarmId a SQL Server IDENTITY that starts at 1 and steps by 1, so the
                    // database assigns it on insert, as ValueGeneratedOnAdd declares.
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

                    b.HasKey("AlarmId");

                    b.HasIndex(new[] { "AlarmState" }).HasDatabaseName("IX_Alarm_AlarmState");

                    b.HasIndex(new[] { "AlarmType" }).HasDatabaseName("IX_Alarm_AlarmType");

                    b.HasIndex(new[] { "ExternalId" }).HasDatabaseName("IX_Alarm_ExternalId");

                    // A null schema maps the table to the connection's default schema, which is
                    // where the view scripts find these tables as dbo.
                    b.ToTable("Alarm", (string)null);
                });

            // Circuit is configured here for its columns and again near the end of this method for
            // its relationships; EF merges both blocks into one entity type.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.CircuitEF", b =>
                {
                    // A Guid key with ValueGeneratedOnAdd and no identity setting gets its value
                    // generated by EF on the client before insert, not by the database.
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

                    // Required nvarchar(max) discriminator; rows of this type are written with
                    // 'Circuit', as HasDiscriminator below sets.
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

                    // _sqlDown only admits circuits whose RegistrationStatus equals 'Configured',
                    // so any other value, or NULL, hides that circuit's alarms under Down.
                    b.Property<string>("RegistrationStatus")
                        .HasColumnType("nvarchar(16)");

                    b.HasKey("CircuitId");

                    b.HasIndex(new[] { "CircuitName" }).HasDatabaseName("IX_Circuit_Name");

                    b.HasIndex(new[] { "ControllerId" }).HasDatabaseName("IX_Circuit_ControllerId");

                    b.HasIndex("LimiterDeviceId");

                    b.HasIndex("ProcessTagId");

                    // HasTrigger tells EF the table has a trigger, so SaveChanges avoids the plain
                    // OUTPUT clause that SQL Server rejects on tables with enabled triggers. The
                    // trigger itself is neither created nor changed by this call.
                    b.ToTable("Circuit", (string)null, t =>
                        {
                            t.HasTrigger("circuit_alarm_report_onCircuitTableNameUpdate");
                        });

                    b.HasDiscriminator<string>("Discriminator").HasValue("Circuit");
                });

            // Controller's NetworkDeviceId is required and its PanelId is optional, which matches
            // how _sqlDown inner-joins NetworkDevice but LEFT JOINs Panel.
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

                    // A NULL PanelId is what makes _sqlDown fall back to the controller's own id
                    // and name for the PanelId and PanelName columns.
                    b.Property<Guid?>("PanelId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("RegistrationStatus")
                        .HasColumnType("nvarchar(16)");

                    b.HasKey("ControllerId");

                    b.HasIndex(new[] { "Name" }).HasDatabaseName("IX_Controller_Name");

                    b.HasIndex(new[] { "NetworkDeviceId" }).HasDatabaseName("IX_Controller_NetworkDeviceId");

                    b.HasIndex(new[] { "PanelId" }).HasDatabaseName("IX_Controller_PanelId");

                    b.ToTable("Controller", (string)null);
                });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.DTMEF", b =>
                {
                    b.Property<Guid>("DtmId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier");

                    b.HasKey("DtmId");

                    b.ToTable("DTM", (string)null);
                });

            // Device rows are keyed by an identity Id. DeviceId is a separate GUID with a
            // non-unique index, so one DeviceId can own several rows. _sqlDown joins only rows
            // whose EndDate is NULL; if two such rows share a DeviceId, the alarm's rows double
            // and Count rises.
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

                    // Both ExternalId and SerialNumber are required and short (16 and 8
                    // characters), so longer values fail at the database on save.
                    b.Property<string>("ExternalId")
                        .IsRequired()
                        .HasColumnType("nvarchar(16)");

                    b.Property<string>("SerialNumber")
                        .IsRequired()
                        .HasColumnType("nvarchar(8)");

                    b.Property<DateTimeOffset>("StartDate")
                        .HasColumnType("datetimeoffset");

                    b.HasKey("Id");

                    b.HasIndex(new[] { "DeviceId" }).HasDatabaseName("IX_Device_DeviceId");

                    b.HasIndex(new[] { "ExternalId" }).HasDatabaseName("IX_Device_ExternalId");

                    // Declared for the same reason as on Circuit: EF changes how it writes rows to
                    // a table that has a trigger.
                    b.ToTable("Device", (string)null, t =>
                        {
                            t.HasTrigger("circuit_alarm_report_onDeviceTableUpdate");
                        });
                });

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

                    b.HasKey("Id");

                    b.HasIndex(new[] { "DeviceId" }).HasDatabaseName("IX_DeviceSensorMapping_DeviceId");

                    b.HasIndex(new[] { "SensorId" }).HasDatabaseName("IX_DeviceSensorMapping_SensorId");

                    b.ToTable("DeviceSensorMapping", (string)null);
                });

            // The view scripts find settings by DeviceId, SettingType and EndDate IS NULL and read
            // CurrentValue. DeviceId and EndDate each have their own index here, while SettingType
            // has none.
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

                    // CurrentValue holds up to 1028 characters, but AlarmThreshold casts it to
                    // VARCHAR(50). Only the first 50 characters reach the view.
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

                    b.HasIndex(new[] { "DeviceId" }).HasDatabaseName("IX_DeviceSetting_DeviceId");

                    b.HasIndex(new[] { "EndDate" }).HasDatabaseName("IX_DeviceSetting_EndDate");

                    b.HasIndex(new[] { "StartDate" }).HasDatabaseName("IX_DeviceSetting_StartDate");

                    // Declared so SaveChanges writes to this table without the plain OUTPUT
                    // clause, as for the other tables with triggers.
                    b.ToTable("DeviceSetting", (string)null, t =>
                        {
                            t.HasTrigger("CheckDeviceSettingUniqueCondition");
                        });
                });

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

                    b.HasIndex(new[] { "FileName" }).HasDatabaseName("IX_FirmwareInfo_FileName");

                    b.HasIndex(new[] { "FirmwareInfoId" }).HasDatabaseName("IX_FirmwareInfo_FirmwareInfoId");

                    b.ToTable("FirmwareInfo");
                });

            // FirmwareUpdateProgress refers to FirmwareInfo by the FirmwareInfoId GUID rather than
            // FirmwareInfo's identity Id. No navigation or foreign key between the two is declared
            // in this model.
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

                    b.HasKey("Id");

                    b.HasIndex(new[] { "DeviceId" }).HasDatabaseName("IX_FirmwareUpdateProgress_DeviceId");

                    b.HasIndex(new[] { "FirmwareInfoId" }).HasDatabaseName("IX_FirmwareUpdateProgress_FirmwareInfoId");

                    b.HasIndex(new[] { "VersionNumber" }).HasDatabaseName("IX_FirmwareUpdateProgress_VersionNumber");

                    b.ToTable("FirmwareUpdateProgress");
                });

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

                    b.HasIndex(new[] { "DeviceId" }).HasDatabaseName("IX_Iso_DeviceId");

                    b.ToTable("Iso", (string)null);
                });

            // LiveAlarm is the row source of vwCurrentAlarms. Its DeviceId is matched to a circuit
            // id, and AlarmState, AlarmType, DeviceIndex and LastUpdatedDate pass into the view
            // unchanged. No index on DeviceId is declared here.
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

                    // Both triggers are declared so EF saves LiveAlarm rows without the plain
                    // OUTPUT clause.
                    b.ToTable("LiveAlarm", (string)null, t =>
                        {
                            t.HasTrigger("circuit_alarm_report_onInsert");

                            t.HasTrigger("circuit_alarm_report_onUpdate");
                        });
                });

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

            // Name is required and uniquely indexed, so two locations can't share a name; the view
            // exposes it as LocationName.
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

                    // LocationId is optional, so a network device can exist without a location.
                    // Both view scripts inner-join Location, so alarms under such a device never
                    // appear in vwCurrentAlarms.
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

                    b.HasIndex(new[] { "DeviceId" }).HasDatabaseName("IX_Notes_DeviceId");

                    b.ToTable("Notes", (string)null);
                });

            // Panel is the root of a table-per-hierarchy mapping. It and the subtypes declared
            // later all live in the Panel table, and the required Discriminator column tells EF
            // which CLR type to create for each row. The base type writes 'Panel'.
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

                    // Optional link to a network device, declared on the base type and so shared
                    // by every panel subtype.
                    b.Property<Guid?>("NetworkDeviceId")
                        .HasColumnType("uniqueidentifier");

                    b.HasKey("PanelId");

                    b.HasIndex("NetworkDeviceId");

                    b.ToTable("Panel", (string)null);

                    b.HasDiscriminator<string>("Discriminator").HasValue("Panel");

                    // Names table-per-hierarchy explicitly as the strategy for this hierarchy, so
                    // no subtype gets a table of its own.
                    RelationalEntityTypeBuilderExtensions.UseTphMappingStrategy(b);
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

                    // Unique index on the required Name, so each process tag name can exist only
                    // once.
                    b.HasIndex("Name")
                        .IsUnique();

                    b.ToTable("ProcessTag", (string)null);
                });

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

            // ReadingHistory stores ExternalId as bigint and ReadingType and Unit as tinyint,
            // where Reading stores strings under the same names.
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

                    b.HasIndex(new[] { "ExternalId", "ReadingType", "DeviceIndex", "OccurredAt" }).HasDatabaseName("IX_ReadingHistory_ExternalId_ReadingType_DeviceIndex_OccurredAt");

                    // HasIndex with the same property list returns the same index, so this adds
                    // ReadingValue and Unit as INCLUDE columns to the named index above. A lookup
                    // by ExternalId, ReadingType and DeviceIndex over an OccurredAt range can then
                    // be answered from the index alone.
                    SqlServerIndexBuilderExtensions.IncludeProperties(b.HasIndex(new[] { "ExternalId", "ReadingType", "DeviceIndex", "OccurredAt" }), new[] { "ReadingValue", "Unit" });

                    b.ToTable("ReadingHistory", (string)null);
                });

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

            // Each panel subtype adds no columns of its own beyond what is declared in its block.
            // HasValue sets the string stored in Panel.Discriminator for its rows, and each
            // subtype needs a distinct string so EF can tell them apart when reading.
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

                    // ExternalId is declared only on this subtype. Under table-per-hierarchy it
                    // becomes a nullable column of the shared Panel table that stays NULL for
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

            // Relationships are configured after every entity so both ends already exist. A
            // Circuit must have a Controller, and Restrict makes deleting a Controller that still
            // has Circuits fail instead of cascading.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.CircuitEF", b =>
                {
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.ControllerEF", "Controller")
                        .WithMany("Circuits")
                        .HasForeignKey("ControllerId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    // LimiterDeviceId points at a second Controller. The empty WithMany gives
                    // Controller no collection for this link, keeping it apart from the Circuits
                    // navigation.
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

            // A Controller requires a NetworkDevice, and Restrict blocks deleting a device that
            // controllers still use. Panel is optional, with Controllers as its inverse
            // collection, matching the nullable PanelId.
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

            // A mapping requires its Sensor, and Restrict blocks deleting a sensor that mappings
            // still reference. DeviceId has no relationship configured here.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.DeviceSensorMappingEF", b =>
                {
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.SensorEF", "Sensor")
                        .WithMany()
                        .HasForeignKey("SensorId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.Navigation("Sensor");
                });

            // An optional link to Location with no OnDelete given, so EF's default delete behavior
            // for an optional relationship applies.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NetworkDeviceEF", b =>
                {
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.LocationEF", "Location")
                        .WithMany()
                        .HasForeignKey("LocationId");

                    b.Navigation("Location");
                });

            // Declared on the base Panel type, so every subtype inherits this optional
            // NetworkDevice link.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF", b =>
                {
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NetworkDeviceEF", "NetworkDevice")
                        .WithMany()
                        .HasForeignKey("NetworkDeviceId");

                    b.Navigation("NetworkDevice");
                });

            // Circuits and Controllers are the collection ends of relationships declared above.
            // Listing them here registers those navigations on the principal types.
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
