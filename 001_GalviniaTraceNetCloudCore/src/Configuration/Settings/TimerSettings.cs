/*
 * Six integer intervals, each named in seconds, held by WebSettings.Timers. None has a default, so
 * any unset one reads as 0.
 */
namespace Galvinia.TraceNetCloud.Core.Configuration.Settings;

public class TimerSettings
{
    public int RemoveChildMessageIntervalSeconds { get; set; }
    public int HealthMonitorRunIntervalSeconds { get; set; }
    public int DataRefreshIntervalSeconds { get; set; }
    public int QueryCacheRefreshIntervalSeconds { get; set; }
    public int IdleQueryCacheRefreshIntervalSeconds { get; set; }
    public int TransientCacheEvictionIntervalSeconds { get; set; }
}
