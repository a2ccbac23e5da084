/*
 * Defines a schema migration for the reporting database context. Applying it runs raw SQL that
 * drops a SiteOverviewReport table from the dbo schema if that table exists. BuildTargetModel
 * records the entity model as it stands after this migration: two report entities,
 * CircuitAlarmReport and SiteOverviewReport, both mapped into the rpt schema. The dbo table
 * removed by Up is therefore separate from the rpt table the model still describes.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Galvinia.TraceNetCloud.Data.Reporting.Entities;

namespace Galvinia.TraceNetCloud.Data.Reporting.Migrations
{
    /// <summary>
    /// Binds the migration to ReportingContext, and the Migration identifier places it among that
    /// context's other migrations by its leading digits.
    /// </summary>
    [DbContext(typeof(ReportingContext))]
    [Migration("20230413203212_CircuitAlarmReportSchemaChange")]
    public class CircuitAlarmReportSchemaChange : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The existence check against sys.objects with type 'U' (user table) makes the drop a
            // no-op when the table is already absent, so applying it to a database without the
            // table does not fail.
            migrationBuilder.Sql(@"IF EXISTS (SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[SiteOverviewReport]') AND type IN (N'U'))
								    DROP TABLE [dbo].[SiteOverviewReport]
							    GO");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {

        }

        /// <summary>
        /// Describes the full model state after this migration; only the two entities below are
        /// present, and no relationships are declared between them.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // Identity columns become the default value-generation strategy, and 128 is SQL
            // Server's maximum identifier length, so generated names are kept within it.
            modelBuilder
                .HasAnnotation("ProductVersion", "3.1.4")
                .HasAnnotation("Relational:MaxIdentifierLength", 128)
                .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.Reporting.Entities.CircuitAlarmReport", b =>
            {
                // The bigint key is filled by the database identity column on insert, so new rows
                // must not supply their own Id.
                b.Property<long>("Id")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("bigint")
                    .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                // The nullable DateTime? state timestamps map to nullable columns, while
                // ActiveState below is a non-nullable DateTime and is therefore required in every
                // row.
                b.Property<DateTime?>("AcknowledgedState")
                    .HasColumnType("datetime2");

                b.Property<DateTime?>("AcknowledgingState")
                    .HasColumnType("datetime2");

                b.Property<DateTime>("ActiveState")
                    .HasColumnType("datetime2");

                // numeric(7,2) holds seven digits with two after the point, so the largest
                // storable magnitude is 99999.99; the same limit applies to SensorValue and
                // ThresholdSensorValueDelta.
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

                // Stored as a tinyint byte rather than a bit, so the column accepts values 0 to
                // 255, not only 0 and 1.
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

                // The only nvarchar(max) column here; every other string column is length-bounded,
                // and SensorReadings is capped at 2000 characters.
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

                // Places the table in the rpt schema rather than the default dbo schema.
                b.ToTable("CircuitAlarmReport", "rpt"); 
            });

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.Reporting.Entities.SiteOverviewReport", b =>
            {
                // Uses the same identity-based bigint key as CircuitAlarmReport.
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

                // CommError, IsDisabled and LockoutTagOut are also tinyint byte columns, and none
                // of the three is nullable.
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

                // Unlike the nullable PanelId on CircuitAlarmReport, this PanelId is a
                // non-nullable Guid and is required.
                b.Property<Guid>("PanelId")
                    .HasColumnType("uniqueidentifier");

                b.Property<string>("PanelName")
                    .HasColumnType("nvarchar(1024)");

                b.Property<string>("ProcessTagName")
                    .HasColumnType("nvarchar(1024)");

                b.HasKey("Id");

                // Maps to rpt.SiteOverviewReport, which is a different table from the
                // dbo.SiteOverviewReport dropped in Up.
                b.ToTable("SiteOverviewReport", "rpt");
            });
        }

    }
}
