/*
 * Extends the CurrentReadings and CurrentAlarmEvents tables as an Entity Framework Core migration.
 * Up adds three non-nullable columns to each table, and Down drops the same six columns so the
 * schema returns to its prior shape. The two methods must stay mirror images, or a rollback would
 * leave columns behind or fail on a missing one.
 */
using Microsoft.EntityFrameworkCore.Migrations;

namespace Galvinia.TraceNetCloud.OpcServer.Data.EF.Migrations
{
    public partial class AddIdentifyingDataToReadingsAndAlarms : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Each column is non-nullable, so it needs a default that rows already in the table
            // receive when the column is added.
            migrationBuilder.AddColumn<System.Guid>(
                name: "DeviceId",
                table: "CurrentReadings",
                nullable: false,
                defaultValue: new System.Guid("00000000-0000-0000-0000-000000000000"));

            // Rows that existed before this migration hold 0 here, so readers cannot tell them
            // from rows really stored with index 0.
            migrationBuilder.AddColumn<byte>(
                name: "DeviceIndex",
                table: "CurrentReadings",
                nullable: false,
                defaultValue: (byte)0);

            migrationBuilder.AddColumn<byte>(
                name: "ReadingTypeId",
                table: "CurrentReadings",
                nullable: false,
                defaultValue: (byte)0);

            // The alarm table gets AlarmTypeId, while the readings table gets ReadingTypeId
            // instead.
            migrationBuilder.AddColumn<byte>(
                name: "AlarmTypeId",
                table: "CurrentAlarmEvents",
                nullable: false,
                defaultValue: (byte)0);

            migrationBuilder.AddColumn<System.Guid>(
                name: "DeviceId",
                table: "CurrentAlarmEvents",
                nullable: false,
                defaultValue: new System.Guid("00000000-0000-0000-0000-000000000000"));

            migrationBuilder.AddColumn<byte>(
                name: "DeviceIndex",
                table: "CurrentAlarmEvents",
                nullable: false,
                defaultValue: (byte)0);
        }

        /// <summary>
        /// Dropping the columns discards any data written to them since Up ran, and running Up
        /// again restores only the defaults.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "DeviceId",
                table: "CurrentReadings");

            migrationBuilder.DropColumn(
                name: "DeviceIndex",
                table: "CurrentReadings");

            migrationBuilder.DropColumn(
                name: "ReadingTypeId",
                table: "CurrentReadings");

            migrationBuilder.DropColumn(
                name: "AlarmTypeId",
                table: "CurrentAlarmEvents");

            migrationBuilder.DropColumn(
                name: "DeviceId",
                table: "CurrentAlarmEvents");

            migrationBuilder.DropColumn(
                name: "DeviceIndex",
                table: "CurrentAlarmEvents");
        }
    }
}
