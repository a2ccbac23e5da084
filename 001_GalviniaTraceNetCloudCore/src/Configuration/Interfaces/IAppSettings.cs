/*
 * Two read-only views of configuration that IGenesisServerSettingsProvider hands out. IAppSettings
 * carries application-wide scalars plus nested groups such as connection strings, CORS, logging
 * and broker settings. IConfig gathers one settings object per service. Both expose getters only,
 * apart from one setter on IConfig.
 */
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Core.Configuration.Settings;

namespace Galvinia.TraceNetCloud.Core.Configuration.Interfaces;

public interface IAppSettings
{
    int ActivationWaitTimeMS { get; }
    string AllowedHosts { get; }
    ApplicationInsightsSettings ApplicationInsights { get; }
    AutomaticConfigurationSettings AutoConfigSettings { get; }
    string ClientSite { get; }
    bool CommitAudit { get; }
    GenesisServerConnectionStrings ConnectionStrings { get; }
    CorsSettings CORS { get; }
    string DefaultGatewayId { get; }
    string DefaultSiteId { get; }
    LogSettings Logging { get; }
    MessageBrokerSettings MessageBrokerSettings { get; }
    int MessageDelayMS { get; }
    FileLocationSettings RemoteFileLocation { get; }
    string RestUrl { get; }
    /// <summary>
    /// Unlike the int members whose names give milliseconds or minutes, these two are TimeSpan
    /// values that carry their own unit.
    /// </summary>
    TimeSpan ClientTimeoutInterval { get; }
    TimeSpan KeepAliveInterval { get; }
    int UserLoginSessionLength { get; }
    int DeviceIdCacheExpirationMinutes { get; }
}

public interface IConfig
{
    AlarmReceiverSettings AlarmReceiverSettings { get; }

    WebSettings BlazorUISettings { get; }

    DeviceReceiverSettings DeviceReceiverSettings { get; }
    MessageReceiverSettings MessageReceiverSettings { get; }
    ReadingReceiverSettings ReadingReceiverSettings { get; }

    SettingReceiverSettings SettingReceiverSettings { get; }

    OpcServerSettings OpcServerSettings { get; }

    HealthMonitorSettings HealthMonitorSettings { get; }

    /// <summary>
    /// This is the only setter in either interface, so any implementation must let this settings
    /// object be replaced.
    /// </summary>
    VirtualControllerServerSettings VirtualControllerServerSettings { get; set; }
}
