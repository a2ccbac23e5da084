/*
 * Switches the LiveReading and LiveAlarm tables from being keyed by a string ExternalId to being
 * keyed by a required Guid DeviceId. Up and Down follow the same three-step order on both tables:
 * drop the primary key, swap the columns, then rebuild a composite primary key on the new column
 * plus the type column. Down restores the ExternalId layout.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Migrations
{
    /// <inheritdoc />
    public class AddDeviceIdLIveAlarmReading : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Each primary key is dropped first because ExternalId is one of its columns, and a
            // column cannot be dropped while a key constraint still references it.
            migrationBuilder.DropPrimaryKey(
                name: "PK_LiveReading",
                table: "LiveReading");

            migrationBuilder.DropPrimaryKey(
                name: "PK_LiveAlarm",
                table: "LiveAlarm");

            // Dropping ExternalId discards its stored values; nothing copies them into DeviceId.
            migrationBuilder.DropColumn(
                name: "ExternalId",
                table: "LiveReading");

            migrationBuilder.DropColumn(
                name: "ExternalId",
                table: "LiveAlarm");

            migrationBuilder.AddColumn<Guid>(
                name: "DeviceId",
                table: "LiveReading",
                nullable: false);

            migrationBuilder.AddColumn<Guid>(
                name: "DeviceId",
                table: "LiveAlarm",
                nullable: false);

            // Each table's key is now the pair of device and type, so a device with two reading
            // types holds two LiveReading rows, one per type.
            migrationBuilder.AddPrimaryKey(
                name: "PK_LiveReading",
                table: "LiveReading",
                columns: new[] { "DeviceId", "ReadingType" });
            migrationBuilder.AddPrimaryKey(
                name: "PK_LiveAlarm",
                table: "LiveAlarm",
                columns: new[] { "DeviceId", "AlarmType" });
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The keys are dropped first here too, because DeviceId is part of each key.
            migrationBuilder.DropPrimaryKey(
                name: "PK_LiveReading",
                table: "LiveReading");

            migrationBuilder.DropPrimaryKey(
                name: "PK_LiveAlarm",
                table: "LiveAlarm");

            migrationBuilder.DropColumn(
                name: "DeviceId",
                table: "LiveReading");

            // ExternalId returns as a required string of at most 16 characters.
            migrationBuilder.AddColumn<string>(
                name: "ExternalId",
                table: "LiveReading",
                type: "nvarchar(16)",
                nullable: false,
                defaultValue: "");

            migrationBuilder.DropColumn(
                name: "DeviceId",
                table: "LiveAlarm");

            migrationBuilder.AddColumn<string>(
                name: "ExternalId",
                table: "LiveAlarm",
                type: "nvarchar(16)",
                nullable: false,
                defaultValue: "");

            // The restored keys pair ExternalId with the type column, matching the layout before
            // Up ran.
            migrationBuilder.AddPrimaryKey(
                name: "PK_LiveReading",
                table: "LiveReading",
                columns: new[] { "ExternalId", "ReadingType" });

            migrationBuilder.AddPrimaryKey(
                name: "PK_LiveAlarm",
                table: "LiveAlarm",
                columns: new[] { "ExternalId", "AlarmType" });
        }
    }
}
