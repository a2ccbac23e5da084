/*
 * Groups a device's name and type text with its list of configuration settings, which starts
 * empty.
 */
namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models;

public class ConfigurationSettings
{
   public ConfigurationSettings()
   {
   }

   public string? DeviceName { get; set; }
   public string? DeviceType { get; set; }
   public List<ConfigurationSetting> Settings { get; set; } = new();
}
