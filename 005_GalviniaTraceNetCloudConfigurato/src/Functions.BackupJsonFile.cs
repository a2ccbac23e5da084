/*
 * Copies an existing JSON file to a sibling whose name carries a minute-stamped suffix, and
 * returns false without copying when the source is absent.
 */
using System.ServiceProcess;

namespace Galvinia.TraceNetCloud.Configurator
{
    public static partial class Functions
    {
        private static bool BackupJsonFile(string configFile)
        {
            if (!File.Exists(configFile)) return false;
            var fileInfo = new FileInfo(configFile.Replace(".json", ""));
            var backup = Path.Combine(fileInfo.DirectoryName, fileInfo.Name + DateTime.Now.ToString("_yyyyMMdd_HHmm") + ".json");
            // Overwrite is enabled, so two backups within one minute replace each other.
            File.Copy(configFile, backup, true);
            return true;
        }
    }
}
