/*
 * Settings reached as IConfig.ReadingReceiverSettings. It holds the shared receiver members,
 * logging, retries, and four ushort values for the duplicate deadband, live update timing and
 * reading cache batching.
 */
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;

namespace Galvinia.TraceNetCloud.Core.Configuration.Settings;

public class ReadingReceiverSettings : IReceiverServiceSettings
{
    public LogSettings Logging { get; set; } = null!;
    public string QueueName { get; set; } = null!;
    public string ExchangeName { get; set; } = null!;
    public required IEnumerable<string> QueueTopicFilters { get; set; }
    public int MaxRetries { get; set; }
    public int WaitTimeout { get; set; }
    public bool ProcessGatewayMessages { get; set; }
    public ushort MaxConsumerThreads { get ; set; }
    public ushort MessagePreFetchCount { get; set; }
    public bool SendRestMessages { get; set; }
    /// <summary>
    /// As ushort, each of these four caps at 65535. For the two millisecond intervals that is about
    /// 65.5 seconds; unset, each is 0.
    /// </summary>
    public ushort DuplicateReadingDeadbandSeconds { get; set; }
    public ushort LiveReadingUpdateIntervalMilliseconds { get; set; }
    public ushort ReadingCacheFlushIntervalMilliseconds { get; set; }
    public ushort ReadingCacheMaxBatchSize { get; set; }

    public ushort HeartbeatIntervalSeconds { get; set; } = 300;

    public ushort MessageIdleTimeoutSeconds { get; set; } = 600;
}
