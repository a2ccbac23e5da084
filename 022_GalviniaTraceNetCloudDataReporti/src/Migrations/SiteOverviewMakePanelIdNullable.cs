/*
 * Changes rpt.SiteOverviewReport.PanelId from a required uniqueidentifier column to a nullable
 * one, and back again. Up lets the column accept NULL, and Down makes it NOT NULL again.
 * BuildTargetModel records the whole reporting model as it stands once Up has run, which matches
 * the model snapshot. Entity Framework Core runs Up when the database is brought forward past this
 * migration and Down when it is rolled back before it. It tracks which migrations have been
 * applied by the ID in the Migration attribute.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

namespace Galvinia.TraceNetCloud.Data.Reporting.Migrations
{
    /// <summary>
    /// Both attributes are needed for discovery: DbContext binds the migration to ReportingContext,
    /// and the timestamp prefix of the Migration ID sets where it falls in the ordered list of
    /// migrations.
    /// </summary>
    [DbContext(typeof(ReportingContext))]
    [Migration("20230605163214_SiteOverviewMakePanelIdNullable")]
    public class SiteOverviewMakePanelIdNullable : Migration
    {
        /// <summary>
        /// Widening a column to allow NULL keeps every existing value, so Up does not depend on the
        /// data already in the table.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // No type is given here, so the provider derives uniqueidentifier from Guid; nullable
            // true together with oldType records what the column was before the change.
            migrationBuilder.AlterColumn<Guid>(
                name: "PanelId",
                schema: "rpt",
                table: "SiteOverviewReport",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "uniqueidentifier");
        }

        /// <summary>
        /// Down reverses Up and can fail: if any row has a NULL PanelId by then, SQL Server rejects
        /// the change to NOT NULL. The rollback stops there until those rows are given a value or
        /// removed.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The type is spelled out on the way back, and oldNullable true tells the provider
            // that this change removes NULL support from the column.
            migrationBuilder.AlterColumn<Guid>(
                name: "PanelId",
                schema: "rpt",
                table: "SiteOverviewReport",
                type: "uniqueidentifier",
                nullable: false,
                oldClrType: typeof(Guid),
                oldNullable: true);
        }

        /// <summary>
        /// Describes the model as it is after this migration; the tooling uses it as this
        /// migration's view of the model instead of reading the entity classes.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            modelBuilder
                .HasAnnotation("ProductVersion", "3.1.4")
                .HasAnnotation("Relational:MaxIdentifierLength", 128)
                .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.Reporting.Entities.CircuitAlarmReport", b =>
                {
                    // Identity generation on Id is not touched by this migration and is recorded
                    // here the same way as in the snapshot.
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

                    b.ToTable("CircuitAlarmReport", "rpt");
                });

            // SiteOverviewReport is described property by property in name order, Id included,
            // under its table in the rpt schema.
            modelBuilder.Entity("Galvinia.TraceNetCloud.Data.Reporting.Entities.SiteOverviewReport", b =>
                {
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

                    b.Property<long>("Id")
                        .HasColumnType("bigint");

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

                    // This is the one property this migration changes: PanelId now appears as
                    // Guid? over a nullable uniqueidentifier column.
                    b.Property<Guid?>("PanelId")
                        .HasColumnType("uniqueidentifier");

                    b.Property<string>("PanelName")
                        .HasColumnType("nvarchar(1024)");

                    b.Property<string>("ProcessTagName")
                        .HasColumnType("nvarchar(1024)");

                    // The table name and schema here must match the ones Up and Down alter, or the
                    // target model and the migration would describe different tables.
                    b.ToTable("SiteOverviewReport", "rpt");
                });
        }
    }
}
