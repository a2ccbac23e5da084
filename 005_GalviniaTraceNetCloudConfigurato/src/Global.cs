/*
 * Holds two shared, settable lists of JSON file paths: app-settings files and config files.
 */
using Galvinia.TraceNetCloud.Configurator.Models;

namespace Galvinia.TraceNetCloud.Configurator
{
    public static class Global
    {
        public static List<string> JsonAppSettingsFiles { get; set; }
        public static List<string> JsonConfigFiles { get; set; }
    }


}
