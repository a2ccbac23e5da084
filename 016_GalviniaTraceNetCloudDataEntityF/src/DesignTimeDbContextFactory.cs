/*
 * Builds an EFContext for the Entity Framework Core design-time tools. It reads the default
 * connection string from GenesisServerSettingsProvider, passes it through Decrypt, and configures
 * SQL Server with a long command timeout and retries on failure.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Design;
using Galvinia.TraceNetCloud.Core.Configuration;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.Dalrevik;

namespace Galvinia.TraceNetCloud.Data.EntityFramework
{
    internal class DesignTimeDbContextFactory : IDesignTimeDbContextFactory<EFContext>
    {
        public EFContext CreateDbContext(string[] args)
        {
            var settingsProvider = new GenesisServerSettingsProvider();
            var optionsBuilder = new DbContextOptionsBuilder<EFContext>();
            var connectionString = settingsProvider.GetAppSettings().ConnectionStrings.DefaultConnection.Decrypt();

            optionsBuilder.UseSqlServer(connectionString, b =>
            {
                // EF Core reads this value in seconds, so 6000 allows about 100 minutes per
                // command.
                b.CommandTimeout(6000);
                b.EnableRetryOnFailure();
            });
            var user = new EmbryxUserProvider();
            return new EFContext(optionsBuilder.Options, user);
        }
    }
}
