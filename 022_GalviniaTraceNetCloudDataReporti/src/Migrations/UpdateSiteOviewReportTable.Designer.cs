using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using System;

namespace Galvinia.TraceNetCloud.Data.Reporting.Migrations
{
    [DbContext(typeof(ReportingContext))]
    [Migration("20230414155552_UpdateSiteOviewReportTable")]
    partial class UpdateSiteOviewReportTable
    {
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            modelBuilder
                .HasAnnotation("ProductVersion", "3.1.4")
                .HasAnnotation("Relational:MaxIdentifierLength", 128)
                .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.Reporting.Entities.CircuitAlarmReport", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<DateTime?>("AcknowledgedState")
                        .HasColumnType("datetime2");

                    b.Property<DateTime?>("AcknowledgingState")
                        .HasColumnType("datetime2");

                    b.Property<DateTime>("ActiveState")
                        .HasColumnType("datetime2");

                    b.Property<decimal>("AlarmThreshold")
                        .HasColumnType("numeric(7,2)");

                    b.Property<string>("AlarmType")
                        .HasColumnType("nvarchar(50)");

                    b.Property<string>("AlarmUserAcked")
                        .HasColumnType("nvarchar(50)");

                    b.Property<Guid>("CircuitId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("CircuitName")
                        .HasColumnType("nvarchar(256)");

                    b.Property<Guid>("ControllerId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("ControllerName")
                        .HasColumnType("nvarchar(256)");

                    b.Property<string>("ControllerType")
                        .HasColumnType("nvarchar(32)");

                    b.Property<int>("DeviceIndex")
                        .HasColumnType("int");

                    b.Property<byte>("IsTerminated")
                        .HasColumnType("tinyint");

                    b.Property<string>("Location")
                        .HasColumnType("nvarchar(50)");

                    b.Property<Guid?>("LocationId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<DateTime?>("NormalState")
                        .HasColumnType("datetime2");

                    b.Property<DateTime?>("NoteDateTime")
                        .HasColumnType("datetime2");

                    b.Property<string>("NotedBy")
                        .HasColumnType("nvarchar(50)");

                    b.Property<string>("Panel")
                        .HasColumnType("nvarchar(256)");

                    b.Property<Guid?>("PanelId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("RecentCircuitNote")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("SensorReadings")
                        .HasColumnType("nvarchar(2000)");

                    b.Property<decimal>("SensorValue")
                        .HasColumnType("numeric(7,2)");

                    b.Property<decimal>("ThresholdSensorValueDelta")
                        .HasColumnType("numeric(7,2)");

                    b.Property<string>("Unit")
                        .HasColumnType("nvarchar(50)");

                    b.HasKey("Id");

                    b.ToTable("CircuitAlarmReport","rpt");
                });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.Reporting.Entities.SiteOverviewReport", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<Guid>("CircuitId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("CircuitName")
                        .HasColumnType("nvarchar(1024)");

                    b.Property<int>("CircuitNumber")
                        .HasColumnType("int");

                    b.Property<byte>("CommError")
                        .HasColumnType("tinyint");

                    b.Property<string>("ExternalId")
                        .HasColumnType("nvarchar(50)");

                    b.Property<byte>("IsDisabled")
                        .HasColumnType("tinyint");

                    b.Property<string>("LocationName")
                        .HasColumnType("nvarchar(1024)");

                    b.Property<byte>("LockoutTagOut")
                        .HasColumnType("tinyint");

                    b.Property<int>("NumberOfAcknowledgedAlarms")
                        .HasColumnType("int");

                    b.Property<int>("NumberOfActiveAlarms")
                        .HasColumnType("int");

                    b.Property<int>("NumberOfPendingAlarms")
                        .HasColumnType("int");

                    b.Property<Guid>("PanelId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("PanelName")
                        .HasColumnType("nvarchar(1024)");

                    b.Property<string>("ProcessTagName")
                        .HasColumnType("nvarchar(1024)");

                    b.HasKey("Id");

                    b.ToTable("SiteOverviewReport","rpt");
                });
#pragma warning restore 612, 618
        }
    }
}
