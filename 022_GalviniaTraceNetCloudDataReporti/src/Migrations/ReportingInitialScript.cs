/*
 * Creates the reporting store under the rpt schema. Up makes sure the schema exists, then builds
 * two separate tables, CircuitAlarmReport and SiteOverviewReport, each keyed by its own bigint
 * identity column. Down removes both tables but leaves the schema in place. The class is partial,
 * and its other half carries the DbContext and Migration attributes and the ReportingContext model
 * snapshot, whose column types match the ones declared here.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Galvinia.TraceNetCloud.Data.Reporting.Migrations
{
    /// <inheritdoc />
    public partial class ReportingInitialScript : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The schema must exist before either CreateTable call below names it. EnsureSchema
            // creates it only when it is absent.
            migrationBuilder.EnsureSchema(
                name: "rpt");

            // Identity "1, 1" seeds at 1 with step 1, so the first insert gets Id 1 and the next
            // gets 2. The numeric(7,2) columns allow five digits before the point and two after:
            // 99999.99 fits, but 123456.00 does not. ActiveState is the only required timestamp.
            // LocationId and PanelId may be null. Columns with no type given take the mappings the
            // snapshot records, such as datetime2 and uniqueidentifier.
            migrationBuilder.CreateTable(
                name: "CircuitAlarmReport",
                schema: "rpt",
                columns: table => new
                {
                    Id = table.Column<long>(nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    NotedBy = table.Column<string>(type: "nvarchar(50)", nullable: true),
                    CircuitId = table.Column<Guid>(nullable: false),
                    CircuitName = table.Column<string>(type: "nvarchar(256)", nullable: true),
                    AlarmUserAcked = table.Column<string>(type: "nvarchar(50)", nullable: true),
                    SensorValue = table.Column<decimal>(type: "numeric(7,2)", nullable: false),
                    AlarmThreshold = table.Column<decimal>(type: "numeric(7,2)", nullable: false),
                    Location = table.Column<string>(type: "nvarchar(50)", nullable: true),
                    ThresholdSensorValueDelta = table.Column<decimal>(type: "numeric(7,2)", nullable: false),
                    AcknowledgingState = table.Column<DateTime>(nullable: true),
                    ActiveState = table.Column<DateTime>(nullable: false),
                    AcknowledgedState = table.Column<DateTime>(nullable: true),
                    NormalState = table.Column<DateTime>(nullable: true),
                    Unit = table.Column<string>(type: "nvarchar(50)", nullable: true),
                    RecentCircuitNote = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    NoteDateTime = table.Column<DateTime>(nullable: true),
                    AlarmType = table.Column<string>(type: "nvarchar(50)", nullable: true),
                    ControllerName = table.Column<string>(type: "nvarchar(256)", nullable: true),
                    ControllerId = table.Column<Guid>(nullable: false),
                    Panel = table.Column<string>(type: "nvarchar(256)", nullable: true),
                    ControllerType = table.Column<string>(type: "nvarchar(32)", nullable: true),
                    SensorReadings = table.Column<string>(type: "nvarchar(2000)", nullable: true),
                    LocationId = table.Column<Guid>(nullable: true),
                    PanelId = table.Column<Guid>(nullable: true),
                    DeviceIndex = table.Column<int>(nullable: false),
                    IsTerminated = table.Column<byte>(type: "tinyint", nullable: false)
                },
                constraints: table =>
                {
                    // Id is the only key, so several rows may share a CircuitId.
                    table.PrimaryKey("PK_CircuitAlarmReport", x => x.Id);
                });

            // Unlike in the alarm table, PanelId is required here, and the name columns widen to
            // nvarchar(1024). The tinyint flags hold values from 0 to 255.
            migrationBuilder.CreateTable(
                name: "SiteOverviewReport",
                schema: "rpt",
                columns: table => new
                {
                    Id = table.Column<long>(nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    CircuitId = table.Column<Guid>(nullable: false),
                    CircuitName = table.Column<string>(type: "nvarchar(1024)", nullable: true),
                    PanelId = table.Column<Guid>(nullable: false),
                    ExternalId = table.Column<string>(type: "nvarchar(50)", nullable: true),
                    CircuitNumber = table.Column<int>(nullable: false),
                    LocationName = table.Column<string>(type: "nvarchar(1024)", nullable: true),
                    LockoutTagOut = table.Column<byte>(type: "tinyint", nullable: false),
                    PanelName = table.Column<string>(type: "nvarchar(1024)", nullable: true),
                    ProcessTagName = table.Column<string>(type: "nvarchar(1024)", nullable: true),
                    NumberOfPendingAlarms = table.Column<int>(nullable: false),
                    NumberOfActiveAlarms = table.Column<int>(nullable: false),
                    NumberOfAcknowledgedAlarms = table.Column<int>(nullable: false),
                    IsDisabled = table.Column<byte>(type: "tinyint", nullable: false),
                    CommError = table.Column<byte>(type: "tinyint", nullable: false)
                },
                constraints: table =>
                {
                    // No foreign key ties this table to CircuitAlarmReport.
                    table.PrimaryKey("PK_SiteOverviewReport", x => x.Id);
                });
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Neither table declares a foreign key, so the drop order carries no dependency.
            migrationBuilder.DropTable(
                name: "CircuitAlarmReport",
                schema: "rpt");

            // The rpt schema is not dropped, so it stays in the database after a rollback.
            migrationBuilder.DropTable(
                name: "SiteOverviewReport",
                schema: "rpt");
        }
    }
}
