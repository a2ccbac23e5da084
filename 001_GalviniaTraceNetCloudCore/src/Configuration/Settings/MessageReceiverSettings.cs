/*
 * Settings reached as IConfig.MessageReceiverSettings. Besides the shared receiver members, it
 * holds communication timing values, file destination values and two flags that choose database or
 * file logging of messages.
 */
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;

namespace Galvinia.TraceNetCloud.Core.Configuration.Settings;

public class MessageReceiverSettings : IReceiverServiceSettings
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
    /// These three millisecond intervals have no default, so any left unset reads as 0.
    /// </summary>
    public int CommsTimeCorrectionMilliseconds { get; set; }
    public int CommsErrorCheckIntervalMilliseconds { get; set; }
    public int CommsErrorTimeoutMilliseconds { get; set; }
    /// <summary>
    /// The path and name stay null until assigned, independently of the LogMessagesToFile flag.
    /// </summary>
    public string MessageFilePath { get; set; } = null!;
    public string MessageFileName { get; set; } = null!;
    public bool LogMessagesToDatabase { get; set; }
    public bool LogMessagesToFile { get; set; }

    /// <summary>
    /// The defaults of 300 and 600 seconds hold unless configuration overrides them.
    /// </summary>
    public ushort HeartbeatIntervalSeconds { get; set; } = 300;

    public ushort MessageIdleTimeoutSeconds { get; set; } = 600;
}
