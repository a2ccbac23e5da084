/*
 * Six command path strings, reached through WebSettings.CommandPaths. Each stays null until
 * configuration assigns it, because null! only silences nullable warnings.
 */
namespace Galvinia.TraceNetCloud.Core.Configuration.Settings;

public class CommandPathSettings
{
    public string UpdateSetting { get; set; } = null!;
    public string AddNewController { get; set; } = null!;
    public string ReplaceNetworkDevice { get; set; } = null!;
    public string DeleteNetworkDevice { get; set; } = null!;
    public string DeleteController { get; set; } = null!;
    public string AddDcmsToGenesisPanel { get; set; } = null!;
}
