/*
 * Wraps a LoggingLevel; the Logging property of each settings class uses it.
 */
namespace Galvinia.TraceNetCloud.Core.Configuration.Settings;

public class LogSettings
{
    public LoggingLevel LogLevel { get; set; } = null!;
}
