/*
 * Loads the app and config settings once, in the constructor, from JSON files in the application
 * base directory, and hands out the same two objects on every later call. Each object is filled
 * from its base file and then overlaid by an environment-specific file, so values in the overlay
 * win and keys it lacks keep the base value.
 */
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Core.Configuration.Settings;
using Newtonsoft.Json;

namespace Galvinia.TraceNetCloud.Core.Configuration;

public class GenesisServerSettingsProvider : IGenesisServerSettingsProvider
{
  private readonly IAppSettings _genesisServerAppSettings;
  private readonly IConfig _genesisServerConfigSettings;

  public GenesisServerSettingsProvider()
  {
    _genesisServerAppSettings = new AppSettings();
    _genesisServerConfigSettings = new Config();

    var directoryName = AppDomain.CurrentDomain.BaseDirectory;
    // With ASPNETCORE_ENVIRONMENT unset, the overlays looked for are appsettings.Production.json
    // and config.Production.json.
    var environment = Environment.GetEnvironmentVariable("ASPNETCORE_ENVIRONMENT") ?? "Production";

    var appSettingsPath = Path.Combine(directoryName, "appsettings.json");
    var appSettingsEnvironmentPath = Path.Combine(directoryName, $"appsettings.{environment}.json");

    // The base file must exist; File.ReadAllText throws if it is missing, and then the constructor
    // fails.
    JsonConvert.PopulateObject(File.ReadAllText(appSettingsPath), _genesisServerAppSettings);

    if (File.Exists(appSettingsEnvironmentPath))
    {
      JsonConvert.PopulateObject(File.ReadAllText(appSettingsEnvironmentPath), _genesisServerAppSettings);
    }

    var configSettingsPath = Path.Combine(directoryName, "config.json");
    var configSettingsEnvironmentPath = Path.Combine(directoryName, $"config.{environment}.json");

    JsonConvert.PopulateObject(File.ReadAllText(configSettingsPath), _genesisServerConfigSettings);

    if (File.Exists(configSettingsEnvironmentPath))
    {
      JsonConvert.PopulateObject(File.ReadAllText(configSettingsEnvironmentPath), _genesisServerConfigSettings);
    }
  }

  public IAppSettings GetAppSettings() => _genesisServerAppSettings;

  public IConfig GetConfigSettings() => _genesisServerConfigSettings;
}
