/*
 * Serves as a log for tests: every call does nothing except LogException with a SqlException,
 * which sets an event that a test can wait on.
 */
using Galvinia.Logging.Interface;
using Microsoft.Data.SqlClient;

namespace Galvinia.TraceNetCloud.Tests.Shared;

/// <summary>
/// A log that signals once a SQL exception is logged through LogException.
/// </summary>
public sealed class SqlExceptionLog : ILogHelper
{
    public ManualResetEventSlim Logged { get; } = new();
    /// <summary>
    /// Other exception types are ignored. Once set, the event stays set, so later waits return at
    /// once.
    /// </summary>
    public void LogException(object message, Exception e) { if (e is SqlException) Logged.Set(); }
    /// <summary>
    /// LogError never signals, even when given a SqlException.
    /// </summary>
    public void LogError(object message, Exception? e = null) { }
    public void Log(object message) { }
    public void LogTrace(object? message = null, string fileName = "", string memberName = "", int lineNumber = 0) { }
    public void LogMessageRepository(string objectJson) { }
    public void LogDomainEvent(string objectJson) { }
    public void LogHealthMonitorStats(string objectJson) { }
    public void LogGatewayStatus(string objectJson) { }
}
