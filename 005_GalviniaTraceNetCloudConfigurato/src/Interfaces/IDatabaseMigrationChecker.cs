/*
 * Asynchronously reports, per database, whether migrations are still pending for the database
 * reached through the given connection string.
 */
using System.Threading.Tasks;

namespace Galvinia.TraceNetCloud.Configurator.Interfaces;

public interface IDatabaseMigrationChecker
{
    Task<bool> IdentityDatabaseHasPendingMigrations(string connectionString);
    Task<bool> GenesisServerDatabaseHasPendingMigrations(string connectionString);
    Task<bool> OpcDatabaseHasPendingMigrations(string connectionString);
}
