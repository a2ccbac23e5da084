/*
 * Fills the report table by running proc_SiteOverview with a null argument on upgrade, and empties
 * rpt.SiteOverviewReport on rollback.
 */
using Microsoft.EntityFrameworkCore.Migrations;

namespace Galvinia.TraceNetCloud.Data.Reporting.Migrations
{
    public partial class InitializeSiteOverviewTable : Migration
    {
        private const string _sql = " exec proc_SiteOverview null ";
        /// <summary>
        /// Truncate takes no filter, so Down removes every report row, not only those Up produced.
        /// </summary>
        private const string _downsql = " truncate table rpt.SiteOverviewReport; ";

        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.Sql(_sql);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.Sql(_downsql);
        }
    }
}
