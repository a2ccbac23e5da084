using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Galvinia.TraceNetCloud.Data.EntityFramework;

#nullable disable

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Migrations
{
    [DbContext(typeof(EFContext))]
    [Migration("20241111214525_AssertCorrectVersionOfCurrentAlarmsView")]
    public class AssertCorrectVersionOfCurrentAlarmsView : Migration
    {
        private const string SqlUpdateView = @"
DROP VIEW IF EXISTS [dbo].[vwCurrentAlarms]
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
	,ds.SettingUnit AS [AlarmThresholdUnit]
	,ds.LastUpdatedDate AS [AlarmThresholdUpdatedDate]
	,COUNT_BIG(*) AS Count
FROM dbo.[LiveAlarm] la

	JOIN dbo.[Device] d
        ON d.DeviceId = la.DeviceId
        AND d.EndDate IS NULL

	JOIN dbo.[Circuit] c
        ON c.CircuitId = la.DeviceId
        AND c.RegistrationStatus = 'Configured'

	JOIN dbo.[Controller] controller
        ON controller.ControllerId = c.ControllerId

	JOIN dbo.[NetworkDevice] nd
        ON nd.NetworkDeviceId = controller.NetworkDeviceId

	JOIN dbo.[Location] location
        ON location.LocationId = nd.LocationId

	LEFT JOIN dbo.[Panel] panel
        ON panel.PanelId = controller.PanelId

	LEFT JOIN dbo.DeviceSetting [loto]
        ON loto.DeviceId = c.CircuitId
        AND loto.SettingType = 'LockoutTagOut'
        AND loto.EndDate IS NULL
        AND loto.DeviceIndex = 0
        AND loto.CurrentValue IN ('On', 'true')

	LEFT JOIN dbo.DeviceSetting [disabled]
        ON [disabled].DeviceId = c.CircuitId
        AND [disabled].SettingType = 'PowerState'
        AND [disabled].EndDate IS NULL
        AND [disabled].DeviceIndex = 0
        AND [disabled].CurrentValue LIKE '%Disabled%'

	LEFT JOIN dbo.DeviceSetting ds ON ds.DeviceId = c.CircuitId AND ds.EndDate IS NULL AND ds.DeviceIndex = 0 AND 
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

WHERE la.AlarmState <> 'Normal' AND la.AlarmType <> 'None' AND loto.SettingId IS NULL AND [disabled].SettingId IS NULL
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
	,ds.SettingUnit
	,ds.LastUpdatedDate
GO
";

        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.Sql(SqlUpdateView, suppressTransaction: false);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
        }

        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            modelBuilder
                .HasAnnotation("ProductVersion", "8.0.4")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);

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

                    b.Property<string>("RegistrationStatus")
                        .HasColumnType("nvarchar(16)");

                    b.HasKey("CircuitId");

                    b.HasIndex("CircuitName")
                        .HasDatabaseName("IX_Circuit_Name");

                    b.HasIndex("ControllerId")
                        .HasDatabaseName("IX_Circuit_ControllerId");

                    b.HasIndex("LimiterDeviceId");

                    b.HasIndex("ProcessTagId");

                    b.ToTable("Circuit", null, t =>
                        {
                            t.HasTrigger("circuit_alarm_report_onCircuitTableNameUpdate");
                        });

                    b.HasDiscriminator<string>("Discriminator").HasValue("Circuit");

                    b.HasAnnotation("SqlServer:UseSqlOutputClause", false);
                });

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

                    b.HasIndex("Name")
                        .HasDatabaseName("IX_Controller_Name");

                    b.HasIndex("NetworkDeviceId")
                        .HasDatabaseName("IX_Controller_NetworkDeviceId");

                    b.HasIndex("PanelId")
                        .HasDatabaseName("IX_Controller_PanelId");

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

                    b.ToTable("Device", null, t =>
                        {
                            t.HasTrigger("circuit_alarm_report_onDeviceTableUpdate");
                        });

                    b.HasAnnotation("SqlServer:UseSqlOutputClause", false);
                });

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

                    b.HasIndex("DeviceId")
                        .HasDatabaseName("IX_DeviceSensorMapping_DeviceId");

                    b.HasIndex("SensorId")
                        .HasDatabaseName("IX_DeviceSensorMapping_SensorId");

                    b.ToTable("DeviceSensorMapping", (string)null);
                });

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

                    b.HasIndex("DeviceId")
                        .HasDatabaseName("IX_DeviceSetting_DeviceId");

                    b.HasIndex("EndDate")
                        .HasDatabaseName("IX_DeviceSetting_EndDate");

                    b.HasIndex("StartDate")
                        .HasDatabaseName("IX_DeviceSetting_StartDate");

                    b.ToTable("DeviceSetting", null, t =>
                        {
                            t.HasTrigger("CheckDeviceSettingUniqueCondition");
                        });

                    b.HasAnnotation("SqlServer:UseSqlOutputClause", false);
                });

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

                    b.HasIndex("FileName")
                        .HasDatabaseName("IX_FirmwareInfo_FileName");

                    b.HasIndex("FirmwareInfoId")
                        .HasDatabaseName("IX_FirmwareInfo_FirmwareInfoId");

                    b.ToTable("FirmwareInfo");
                });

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

                    b.HasIndex("DeviceId")
                        .HasDatabaseName("IX_FirmwareUpdateProgress_DeviceId");

                    b.HasIndex("FirmwareInfoId")
                        .HasDatabaseName("IX_FirmwareUpdateProgress_FirmwareInfoId");

                    b.HasIndex("VersionNumber")
                        .HasDatabaseName("IX_FirmwareUpdateProgress_VersionNumber");

                    b.ToTable("FirmwareUpdateProgress");
                });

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

                    b.ToTable("LiveAlarm", null, t =>
                        {
                            t.HasTrigger("circuit_alarm_report_onInsert");

                            t.HasTrigger("circuit_alarm_report_onUpdate");
                        });

                    b.HasAnnotation("SqlServer:UseSqlOutputClause", false);
                });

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

                    b.HasIndex("DeviceId")
                        .HasDatabaseName("IX_Notes_DeviceId");

                    b.ToTable("Notes", (string)null);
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

                    b.UseTphMappingStrategy();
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

                    b.HasIndex("Name")
                        .IsUnique();

                    b.ToTable("ProcessTag", (string)null);
                });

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

                    b.HasIndex("ExternalId", "ReadingType", "DeviceIndex", "OccurredAt")
                        .HasDatabaseName("IX_ReadingHistory_ExternalId_ReadingType_DeviceIndex_OccurredAt");

                    SqlServerIndexBuilderExtensions.IncludeProperties(b.HasIndex("ExternalId", "ReadingType", "DeviceIndex", "OccurredAt"), new[] { "ReadingValue", "Unit" });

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

                    b.HasDiscriminator().HasValue("GenesisPanel485EF");
                });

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
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.LocationEF", "Location")
                        .WithMany()
                        .HasForeignKey("LocationId");

                    b.Navigation("Location");
                });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.PanelEF", b =>
                {
                    b.HasOne("Galvinia.TraceNetCloud.Data.EntityFramework.Entities.NetworkDeviceEF", "NetworkDevice")
                        .WithMany()
                        .HasForeignKey("NetworkDeviceId");

                    b.Navigation("NetworkDevice");
                });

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
