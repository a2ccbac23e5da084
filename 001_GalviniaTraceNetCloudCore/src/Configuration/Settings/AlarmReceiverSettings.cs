/*
 * Plain settings bag with public setters implementing IReceiverServiceSettings; only the three
 * timing values carry defaults, so the rest stay zero, false or null unless set.
 */
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;

namespace Galvinia.TraceNetCloud.Core.Configuration.Settings;

public class AlarmReceiverSettings : IReceiverServiceSettings
{
  /// <summary>
  /// Defaults are 5 minutes, 300 seconds (5 minutes) and 600 seconds (10 minutes); ushort caps the
  /// two second values at 65535.
  /// </summary>
  public int CacheInvalidationMinutes { get; set; } = 5;

  public ushort HeartbeatIntervalSeconds { get; set; } = 300;

  public ushort MessageIdleTimeoutSeconds { get; set; } = 600;

  public LogSettings? Logging { get; set; }

  public string QueueName { get; set; } = null!;

  public string ExchangeName { get; set; } = null!;

  public IEnumerable<string>? QueueTopicFilters { get; set; }

  public int MaxRetries { get; set; }

  public int WaitTimeout { get; set; }

  public bool ProcessGatewayMessages { get; set; }

  public ushort MaxConsumerThreads { get; set; }

  public ushort MessagePreFetchCount { get; set; }

  public bool SendRestMessages { get; set; }
}
