/*
 * Declares read-only access to decrypted connection strings for the Genesis, Identity and OPC
 * servers.
 */
namespace Galvinia.TraceNetCloud.Core.Database
{
    public interface IConnectionStringProvider
    {
        string DecryptedGenesisServerConnectionString { get; }
        string DecryptedIdentityServerConnectionString { get;  }

        string DecryptedOpcServerConnectionString { get; }
    }
}
