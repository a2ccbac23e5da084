/*
 * Target object that GenesisServerSettingsProvider fills from appsettings.json and its environment
 * overlay with Newtonsoft PopulateObject; outside code can only read the values.
 */
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Newtonsoft.Json;

namespace Galvinia.TraceNetCloud.Core.Configuration.Settings;

public class AppSettings : IAppSettings
{
  #region Active Properties

  /// <summary>
  /// JsonProperty on each member lets Newtonsoft set these private setters; without it,
  /// PopulateObject would skip them and the values would keep their defaults.
  /// </summary>
  [JsonProperty]
  public string AllowedHosts { get; private set; } = null!;

  [JsonProperty]
  public string ClientSite { get; private set; } = null!;

  [JsonProperty]
  public string RestUrl { get; private set; } = null!;

  [JsonProperty]
  public int ActivationWaitTimeMS { get; private set; }

  [JsonProperty]
  public string DefaultSiteId { get; private set; } = null!;

  [JsonProperty]
  public string DefaultGatewayId { get; private set; } = null!;

  /// <summary>
  /// Stays true unless the JSON sets it to false.
  /// </summary>
  [JsonProperty]
  public bool CommitAudit { get; private set; } = true;

  [JsonProperty]
  public int MessageDelayMS { get; private set; }

  [JsonProperty]
  public LogSettings Logging { get; private set; } = null!;

  [JsonProperty]
  public CorsSettings CORS { get; private set; } = null!;

  [JsonProperty]
  public ApplicationInsightsSettings ApplicationInsights { get; private set; } = null!;

  [JsonProperty]
  public MessageBrokerSettings MessageBrokerSettings { get; private set; } = null!;

  [JsonProperty]
  public GenesisServerConnectionStrings ConnectionStrings { get; private set; } = null!;

  [JsonProperty]
  public AutomaticConfigurationSettings AutoConfigSettings { get; private set; } = null!;

  [JsonProperty]
  public FileLocationSettings RemoteFileLocation { get; private set; } = null!;

  /// <summary>
  /// Newtonsoft reads a TimeSpan from a string such as "00:00:30" for thirty seconds; when absent
  /// it stays TimeSpan.Zero.
  /// </summary>
  [JsonProperty]
  public TimeSpan KeepAliveInterval { get; private set; }

  [JsonProperty]
  public TimeSpan ClientTimeoutInterval { get; private set; }

  [JsonProperty]
  public int UserLoginSessionLength { get; private set; }

  [JsonProperty]
  public int DeviceIdCacheExpirationMinutes { get; private set; }

  #endregion
}
