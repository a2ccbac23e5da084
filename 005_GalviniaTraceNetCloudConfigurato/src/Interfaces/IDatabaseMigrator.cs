/*
 * Applies migrations synchronously to each of four databases, each reached through its own
 * connection string.
 */
namespace Galvinia.TraceNetCloud.Configurator.Interfaces;

public interface IDatabaseMigrator
{
    void MigrateIdentityDatabase(string connectionString);
    void MigrateGenesisServerDatabase(string connectionString);
    void MigrateOpcServerDatabase(string connectionString);
    void MigrateReportingDatabase(string connectionString);
}
