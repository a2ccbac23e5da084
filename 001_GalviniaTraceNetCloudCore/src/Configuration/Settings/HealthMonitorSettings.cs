/*
 * Settings for the health monitor service, reachable as IConfig.HealthMonitorSettings. It adds
 * logging, retries, a run interval in milliseconds, disk-space thresholds and a restart switch to
 * the shared receiver members.
 */
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;

namespace Galvinia.TraceNetCloud.Core.Configuration.Settings;

public class HealthMonitorSettings : IReceiverServiceSettings
{
    public LogSettings Logging { get; set; } = null!;
    public string QueueName { get; set; } = null!;
    public string ExchangeName { get; set; } = null!;
    public required IEnumerable<string> QueueTopicFilters { get; set; }
    public int MaxRetries { get; set; }
    public int WaitTimeout { get; set; }
    public bool ProcessGatewayMessages { get; set; }
    public ushort MaxConsumerThreads { get; set; }
    public ushort MessagePreFetchCount { get; set; }
    public bool SendRestMessages { get; set; }
    public int HealthMonitorRunIntervalMs { get; set; }
    /// <summary>
    /// This stays null until assigned, so reading FreeSpaceMBWarning through an unset instance
    /// throws NullReferenceException.
    /// </summary>
    public DatabaseDiskSpaceAlertThresholds DatabaseDiskSpaceAlertThresholds { get; set; } = null!;
    public bool AutomaticallyRestartFaultedServices { get; set; }

    public ushort HeartbeatIntervalSeconds { get; set; } = 300;

    public ushort MessageIdleTimeoutSeconds { get; set; } = 600;
}
