/*
 * Contract for logging general messages at info, error, fatal and trace levels, plus four methods
 * that take preformatted JSON strings for separate log streams.
 */
using System;
using System.Runtime.CompilerServices;

namespace Galvinia.Logging.Interface;

public interface ILogHelper
{
    void Log(object message);
    void LogError(object message, Exception e = null);
    void LogException(object message, Exception e);

    /// <summary>
    /// The compiler fills the caller attributes at each call site.
    /// </summary>
    void LogTrace(
        object message = null,
        [CallerFilePath] string fileName = "",
        [CallerMemberName] string memberName = "",
        [CallerLineNumber] int lineNumber = 0);
    void LogMessageRepository(string objectJson);
    void LogDomainEvent(string objectJson);
    void LogHealthMonitorStats(string objectJson);
    void LogGatewayStatus(string objectJson);
}
