/*
 * Settings for one receiver service, reached as IConfig.DeviceReceiverSettings. It holds the
 * shared IReceiverServiceSettings members plus logging, retry, wait-timeout and cache-invalidation
 * values.
 */
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;

namespace Galvinia.TraceNetCloud.Core.Configuration.Settings;

public class DeviceReceiverSettings : IReceiverServiceSettings
{
    public LogSettings Logging { get; set; } = null!;
    public string QueueName { get; set; } = null!;
    public string ExchangeName { get; set; } = null!;
    public required IEnumerable<string> QueueTopicFilters { get; set; }
    public int MaxRetries { get; set; }
    public int WaitTimeout { get; set; }
    public bool ProcessGatewayMessages { get ; set; }
    public ushort MaxConsumerThreads { get ; set; }
    public ushort MessagePreFetchCount { get; set; }
    public bool SendRestMessages { get; set; }
    public int CacheInvalidationMilliseconds { get; set; }

    /// <summary>
    /// Both intervals keep their defaults of 300 and 600 seconds unless assigned. Being ushort,
    /// neither can exceed 65535 seconds.
    /// </summary>
    public ushort HeartbeatIntervalSeconds { get; set; } = 300;

    public ushort MessageIdleTimeoutSeconds { get; set; } = 600;
}
