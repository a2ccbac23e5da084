/*
 * Holds one Default string, reached as Logging.LogLevel.Default.
 */
namespace Galvinia.TraceNetCloud.Core.Configuration.Settings;

public class LoggingLevel
{
    public string Default { get; set; } = null!;
}
