/*
 * Rolls the database back past the InitialScript migration by dropping thirteen tables, one
 * DropTable call per table, in a fixed order.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Migrations
{
    public partial class InitialScript : Migration
    {
        /// <summary>
        /// Tables go in the listed order. Where foreign keys exist, a referenced table can only be
        /// dropped after every table that points to it, so reordering these calls can make the
        /// rollback fail.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(name: "Alarm");

            migrationBuilder.DropTable(name: "Device");

            migrationBuilder.DropTable(name: "DeviceSetting");

            migrationBuilder.DropTable(name: "FirmwareInfo");

            migrationBuilder.DropTable(name: "FirmwareUpdateProgress");

            migrationBuilder.DropTable(name: "Message");

            migrationBuilder.DropTable(name: "Reading");

            migrationBuilder.DropTable(name: "Sensor");

            migrationBuilder.DropTable(name: "Circuit");

            migrationBuilder.DropTable(name: "DTM");

            migrationBuilder.DropTable(name: "Controller");

            migrationBuilder.DropTable(name: "Panel");

            migrationBuilder.DropTable(name: "NetworkDevice");
        }
    }
}
