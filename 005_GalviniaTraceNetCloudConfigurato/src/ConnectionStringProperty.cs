/*
 * Holds connection-string key names as constants, so every caller builds or reads each key with
 * the same spelling, including spaces.
 */
namespace Galvinia.TraceNetCloud.Configurator;

public static class ConnectionStringProperty
{
    public const string Server = "Server";
    public const string InitialCatalog = "Initial Catalog";
    public const string UserId = "User ID";
    public const string Password = "Password";
    public const string MultipleActiveResultSets = "MultipleActiveResultSets";
}
