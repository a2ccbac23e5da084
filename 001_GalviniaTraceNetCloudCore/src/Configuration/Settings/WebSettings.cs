/*
 * Settings reached as IConfig.BlazorUISettings. It joins the shared receiver members with query
 * and command paths, base and REST URLs, operation timeouts in seconds, UI flags, a data point
 * cap, timers and default graph bounds.
 */
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;

namespace Galvinia.TraceNetCloud.Core.Configuration.Settings;

public class WebSettings : IReceiverServiceSettings
{
    /// <summary>
    /// Both path groups are null until assigned, so dereferencing an unset one throws.
    /// </summary>
    public QueryPathSettings QueryPaths { get; set; } = null!;
    public CommandPathSettings CommandPaths { get; set; } = null!;
    public string BaseUrl { get; set; } = null!;
    public string RestUrl { get; set; } = null!;
    public string QueueName { get; set; } = null!;
    public string ExchangeName { get; set; } = null!;
    public required IEnumerable<string> QueueTopicFilters { get; set; }
    public int MaxRetries { get; set; }
    public int WaitTimeout { get; set; }
    public ushort MaxConsumerThreads { get; set; }
    public bool ProcessGatewayMessages { get ; set; }
    public ushort MessagePreFetchCount { get; set; }
    public bool SendRestMessages { get; set; }
    /// <summary>
    /// These five timeouts are ints named in seconds and have no default; unset, each is 0.
    /// </summary>
    public int OpenJoiningModeTimerLengthSeconds { get; set; }
    public int SettingChangeTimeoutLengthSeconds { get; set; }
    public int AddControllerTimeoutLengthSeconds { get; set; }
    public int T2000CardOperationTimeoutLengthSeconds { get; set; }
    public int DeviceRegistrationTimeoutLengthSeconds { get; set; }
    public bool AlarmNoteRequired { get; set; }
    public bool LoggingEnabled { get; set; }
    /// <summary>
    /// As a ushort, this cap cannot exceed 65535.
    /// </summary>
    public ushort MaxDataPoints { get; set; }

    public TimerSettings Timers { get; set; } = null!;

    /// <summary>
    /// A struct, so this is never null; unset, each bound pair holds two nulls.
    /// </summary>
    public GraphSettings DefaultGraphSettings { get; set; }

    public ushort HeartbeatIntervalSeconds { get; set; } = 300;

    public ushort MessageIdleTimeoutSeconds { get; set; } = 600;
}
