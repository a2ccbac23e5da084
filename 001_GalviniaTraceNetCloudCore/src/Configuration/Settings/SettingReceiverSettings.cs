using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;

namespace Galvinia.TraceNetCloud.Core.Configuration.Settings;

public class SettingReceiverSettings : IReceiverServiceSettings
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
	/// This defaults to 5, and its name gives minutes, whereas DeviceReceiverSettings names its
	/// cache value in milliseconds with no default.
	/// </summary>
	public int CacheInvalidationMinutes { get; set; } = 5;

    /// <summary>
    /// Defaults of 300 and 600 seconds apply unless assigned.
    /// </summary>
    public ushort HeartbeatIntervalSeconds { get; set; } = 300;

    public ushort MessageIdleTimeoutSeconds { get; set; } = 600;
}
