using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Core.Configuration.Settings;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Galvinia.TraceNetCloud.Core.Configuration;

public static class GenesisServerConfigurationWriter
{
  /// <summary>
  /// Never throws; errors come back through exception.
  /// </summary>
  public static void TryUpdateSettings(string path, string filename, string key, string value, out Exception? exception)
  {
    exception = null;

    try
    {
      // Any other filename is read from disk as is; a missing file starts from an empty object.
      var file = File.Exists(Path.Combine(path, filename)) ? JObject.Parse(File.ReadAllText(Path.Combine(path, filename))) : new JObject();
      switch (filename)
      {
        case "appsettings.json":
          // Read from the base file itself, so environment overrides stay out of it.
          file = JObject.Parse(File.ReadAllText(Path.Combine(path, filename)));
          break;
        case "config.json":
          file = JObject.Parse(JsonConvert.SerializeObject(new GenesisServerSettingsProvider().GetConfigSettings()));
          break;
      }

      // A key that matches no token is ignored silently and the file is still rewritten.
      file.SelectToken(key)?.Replace(new JValue(value));

      var filePath = Path.Combine(path, filename);
      var subJson = JsonConvert.SerializeObject(file, Formatting.Indented);

      File.WriteAllText(filePath, subJson);
    }
    catch (Exception ex)
    {
      exception = ex;
    }
  }
}
