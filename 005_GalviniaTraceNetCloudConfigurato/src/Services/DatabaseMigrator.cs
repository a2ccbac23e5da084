/*
 * Applies Entity Framework Core migrations to the identity, Genesis server and OPC server
 * databases. Each public method only picks a context type and how to build it. MigrateDatabase
 * does the shared work of configuring SQL Server, migrating, and turning a failure into a readable
 * error.
 */
using System;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Galvinia.TraceNetCloud.BlazorUI.Areas.Identity.Data;
using Galvinia.TraceNetCloud.Configurator.Interfaces;
using Galvinia.TraceNetCloud.Data.EntityFramework;
using Galvinia.TraceNetCloud.Configurator.Models;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.OpcServer.Data.EF;

namespace Galvinia.TraceNetCloud.Configurator.Services;

public class DatabaseMigrator : IDatabaseMigrator
{
    public void MigrateIdentityDatabase(string connectionString) =>
        MigrateDatabase<TraceNetIdentityContext>(connectionString, builder => new TraceNetIdentityContext(builder.Options));

    public void MigrateGenesisServerDatabase(string connectionString) =>
        MigrateDatabase<EFContext>(connectionString, builder => new EFContext(builder.Options, new DbUpdaterUserProvider()));

    public void MigrateOpcServerDatabase(string connectionString) =>
        MigrateDatabase<OpcContext>(connectionString, builder => new OpcContext(builder.Options, new DbUpdaterUserProvider()));

    public void MigrateReportingDatabase(string connectionString) { }

    /// <summary>
    /// The factory turns the configured options builder into the concrete context, because each
    /// context's constructor takes different arguments.
    /// </summary>
    private static void MigrateDatabase<T>(string connectionString, Func<DbContextOptionsBuilder<T>, DbContext> contextFactory) where T : DbContext
    {
        var optionsBuilder = new DbContextOptionsBuilder<T>();
        // 600 second timeout for migration scripts. Should address SQL errors like: "Fill error: System.Data.SqlClient.SqlException (0x80131904): The index 'UIX_AssetMap_FriendlyName' has been disabled. Only DROP, ALTER, and RECONFIGURE statements are allowed."
        optionsBuilder.UseSqlServer(connectionString, opts => opts.CommandTimeout(600));

        // The context is disposed when the method exits, whether migration succeeds or throws.
        using var context = contextFactory(optionsBuilder);
        try
        {
            context.Database.Migrate();
        }
        catch (Exception)
        {
            // After any failure the code asks which migrations are still unapplied; one pending
            // name gives "Database migration failed. Pending migration:" followed by that name on
            // the next line.
            var pendingMigrations = context.Database.GetPendingMigrations().ToList();
            if (pendingMigrations.Any())
            {
                var pendingMigrationsString = string.Join(Environment.NewLine, pendingMigrations);
                throw new InvalidOperationException(
                    $"Database migration{(pendingMigrations.Count == 1 ? "" : "s")} failed. Pending migration{(pendingMigrations.Count == 1 ? "" : "s")}:{Environment.NewLine}{pendingMigrationsString}");
            }

            // With nothing pending, the original exception is rethrown with its stack trace kept.
            throw;
        }
    }
}
