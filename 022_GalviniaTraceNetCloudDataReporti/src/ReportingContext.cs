/*
 * Maps two report entities to same-named SQL tables through an EF Core context, with site overview
 * rows keyless, and supplies a design-time factory that builds the context from the decrypted
 * app-settings connection string.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Design;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.Data.Reporting.Entities;

namespace Galvinia.TraceNetCloud.Data.Reporting;

public class ReportingContext : DbContext
{
    /// <summary>
    /// All provider and connection setup comes from these options, since OnConfiguring adds none.
    /// </summary>
    public ReportingContext(DbContextOptions dbContextOptions)
        : base(dbContextOptions)
    {

    }
    public virtual DbSet<CircuitAlarmReport> CircuitAlarmReport { get; set; }
    public virtual DbSet<SiteOverviewReport> SiteOverviewReport { get; set; }

    protected override void OnConfiguring(DbContextOptionsBuilder dbContextOptionsBuilder)
    {
    }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        modelBuilder.Entity<CircuitAlarmReport>(e =>
        {
            e.ToTable(nameof(CircuitAlarmReport));
        });
        modelBuilder.Entity<SiteOverviewReport>(e =>
        {
            e.ToTable(nameof(SiteOverviewReport));
        });

        // Keyless entities are read-only to EF Core: their rows are never tracked, and SaveChanges
        // cannot insert, update or delete them.
        modelBuilder.Entity<SiteOverviewReport>().HasNoKey();
    }   

}
internal class DesignTimeDbContextFactory : IDesignTimeDbContextFactory<ReportingContext>
{
    public ReportingContext CreateDbContext(string[] args)
    {
        var src = new Core.Configuration.GenesisServerSettingsProvider();
        var optionsBuilder = new DbContextOptionsBuilder<ReportingContext>();
        var connStr = src.GetAppSettings().ConnectionStrings.DefaultConnection.Decrypt();
        // The timeout is in seconds, so 6000 lets each command run for up to 100 minutes.
        optionsBuilder.UseSqlServer(connStr, b => b.CommandTimeout(6000));
        return new ReportingContext(optionsBuilder.Options);
    }
}
