/*
 * Reports whether the identity, Genesis server or OPC database has migrations that have not yet
 * been applied. Each public method hands its connection string and a context-building lambda to
 * one generic helper. The helper sets up SQL Server options, builds the context through the lambda
 * and asks it for pending migrations.
 */
using Microsoft.EntityFrameworkCore;
using Galvinia.TraceNetCloud.BlazorUI.Areas.Identity.Data;
using Galvinia.TraceNetCloud.Configurator.Interfaces;
using Galvinia.TraceNetCloud.Configurator.Models;
using Galvinia.TraceNetCloud.Data.EntityFramework;
using Galvinia.TraceNetCloud.OpcServer.Data.EF;

namespace Galvinia.TraceNetCloud.Configurator.Services
{
    public class DatabaseMigrationChecker : IDatabaseMigrationChecker
    {
        public async Task<bool> IdentityDatabaseHasPendingMigrations(string connectionString)
        {
            return await HasPendingMigrations(connectionString, (builder) => new TraceNetIdentityContext(builder.Options));
        }

        public async Task<bool> GenesisServerDatabaseHasPendingMigrations(string connectionString)
        {
            return await HasPendingMigrations(connectionString, (builder) => new EFContext(builder.Options, new DbUpdaterUserProvider()));
        }
        public async Task<bool> OpcDatabaseHasPendingMigrations(string connectionString)
        {
            return await HasPendingMigrations(connectionString, (builder) => new OpcContext(builder.Options, new DbUpdaterUserProvider()));
        }

        private static async Task<bool> HasPendingMigrations<T>(string connectionString, Func<DbContextOptionsBuilder<T>, DbContext> contextFactory) where T : DbContext
        {
            // T only types the options builder. The factory may return any DbContext built from
            // those options.
            DbContextOptionsBuilder<T> dbOptionsBuilder = new();
            dbOptionsBuilder.UseSqlServer(connectionString);

            DbContext dbContext = contextFactory(dbOptionsBuilder);
            IEnumerable<string> pendingMigs = await dbContext.Database.GetPendingMigrationsAsync();
            // Returns true if at least one migration is pending. An empty list means the database
            // is up to date and gives false.
            return pendingMigs.Any();
        }

    }
}
