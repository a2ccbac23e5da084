/*
 * Settings reached as IConfig.VirtualControllerServerSettings, the one IConfig member that can be
 * replaced after construction. It holds the shared receiver members plus logging, retry and
 * wait-timeout values.
 */
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;

namespace Galvinia.TraceNetCloud.Core.Configuration.Settings;

public class VirtualControllerServerSettings : IReceiverServiceSettings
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
    /// <summary>
    /// Defaults of 300 and 600 seconds apply unless configuration assigns other values.
    /// </summary>
    public ushort HeartbeatIntervalSeconds { get; set; } = 300;

    public ushort MessageIdleTimeoutSeconds { get; set; } = 600;
}
