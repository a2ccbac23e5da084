/*
 * Three named connection strings, exposed as IAppSettings.ConnectionStrings; each is null until
 * configuration assigns it.
 */
namespace Galvinia.TraceNetCloud.Core.Configuration.Settings;

public class GenesisServerConnectionStrings
{
    public string TraceNetIdentityContextConnection { get; set; } = null!;
    public string DefaultConnection { get; set; } = null!;
    public string OpcDataConnection { get; set; } = null!;
}
