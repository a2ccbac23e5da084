/*
 * Origin, method and header string arrays, exposed as IAppSettings.CORS; each is null until set.
 */
namespace Galvinia.TraceNetCloud.Core.Configuration.Settings;

public class CorsSettings
{
    public string[] AllowedOrigins { get; set; } = null!;
    public string[] AllowedMethods { get; set; } = null!;
    public string[] AllowedHeaders { get; set; } = null!;
}
