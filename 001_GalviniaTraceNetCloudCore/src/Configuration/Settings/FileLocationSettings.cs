/*
 * Three location strings, reached through IAppSettings.RemoteFileLocation; each stays null until
 * assigned.
 */
namespace Galvinia.TraceNetCloud.Core.Configuration.Settings;

public class FileLocationSettings
{
    public string FirmwareFileLocation { get; set; } = null!;
    public string IsoFileLocation { get; set; } = null!;
    public string HealthMonitorStatsLocation { get; set; } = null!;
}
