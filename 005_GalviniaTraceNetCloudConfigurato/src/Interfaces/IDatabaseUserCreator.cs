/*
 * Creates a user and registers it with a named database, reporting failure as false together with
 * an error message.
 */
namespace Galvinia.TraceNetCloud.Configurator.Interfaces;

public interface IDatabaseUserCreator
{
    bool TryCreateUser(string connectionString, string userName, string password, out string errorMessage);

    bool TryRegisterUserWithDatabase(string connectionString, string userName, string password,
        string databaseName, out string errorMessage);
}
