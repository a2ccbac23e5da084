/*
 * Decrypts the three connection strings from the app settings once, when constructed, and exposes
 * the results as read-only properties so later readers do not repeat the work.
 */
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Core.Extensions;

namespace Galvinia.TraceNetCloud.Core.Database;

public class ConnectionStringProvider : IConnectionStringProvider
{
  public string DecryptedGenesisServerConnectionString { get; } = null!;
  public string DecryptedIdentityServerConnectionString { get; } = null!;
  public string DecryptedOpcServerConnectionString { get; } = null!;

  /// <summary>
  /// A missing ConnectionStrings section leaves that property null, and the first access then
  /// throws NullReferenceException, failing construction.
  /// </summary>
  public ConnectionStringProvider(IGenesisServerSettingsProvider genesisServerSettingsProvider)
  {
    DecryptedGenesisServerConnectionString = genesisServerSettingsProvider.GetAppSettings().ConnectionStrings.DefaultConnection.Decrypt();
    DecryptedIdentityServerConnectionString = genesisServerSettingsProvider.GetAppSettings().ConnectionStrings.TraceNetIdentityContextConnection.Decrypt();
    DecryptedOpcServerConnectionString = genesisServerSettingsProvider.GetAppSettings().ConnectionStrings.OpcDataConnection.Decrypt();
  }
}
