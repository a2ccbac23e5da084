/*
 * Wraps NLog behind ILogHelper: general messages go to one class logger at the chosen level, and
 * four JSON streams go to fixed named loggers that NLog configuration can route separately. The
 * class logger is named after LogHelper unless GetLogger<T> names it after another type. Every
 * failure reaches the caller.
 */
using Galvinia.Logging.Interface;
using System;
using System.Text;
using System.Runtime.CompilerServices;
using NLog;

namespace Galvinia.Logging;

public class LogHelper : ILogHelper
{
    /// <summary>
    /// This initializer runs before either constructor body, so the protected constructor below
    /// replaces this value.
    /// </summary>
    private readonly Logger _nLogger = LogManager.GetCurrentClassLogger();
    private readonly Logger _messageLogger = LogManager.GetLogger("logMessageFileRepository");
    private readonly Logger _domainEventLogger = LogManager.GetLogger("logDomainEvent");
    private readonly Logger _healthMonitorStats = LogManager.GetLogger("logHealthMonitorStats");
    private readonly Logger _gatewayStatus = LogManager.GetLogger("logGatewayStatus");

    public LogHelper() {}
    protected LogHelper(Type type, bool useFullName = true)
    {
        // For a type A.B.Foo this gives logger name "A.B.Foo", or "Foo" when useFullName is false.
        string name = (useFullName) ? type.FullName : type.Name;
        _nLogger = LogManager.GetLogger(name);
    }

    /// <summary>
    /// Factory for per-type loggers, since the naming constructor is protected and reachable only
    /// from derived classes.
    /// </summary>
    public static ILogHelper GetLogger<T>(bool useFullName = true)
    {
        return new LogHelper(typeof(T), useFullName);
    }

    public void Log(object message)
    {
        try
        {
            // A prebuilt LogEventInfo keeps its own level and properties; anything else is written
            // as its ToString text at Info.
            if (message is LogEventInfo logEventInfo)
            {
                _nLogger.Log(logEventInfo);
            }
            else
            {
                _nLogger.Info(message.ToString());
            }
        }
        catch (Exception e)
        {
            _nLogger.Error(e, message.ToString());
            throw;
        }
    }

    public void LogError(object message, Exception e = null)
    {
        try
        {
            _nLogger.Error(e, message.ToString());
        }
        catch (Exception ee)
        {
            _nLogger.Error(ee, message.ToString());
            throw;
        }
    }

    public void LogException(object message, Exception e)
    {
        try
        {
            _nLogger.Fatal(e, message.ToString());
        }
        catch (Exception ee)
        {
            _nLogger.Error(ee, message.ToString());
            throw;
        }
    }

    public void LogTrace(
        object message = null,
        [CallerFilePath] string fileName = "",
        [CallerMemberName] string memberName = "",
        [CallerLineNumber] int lineNumber = 0)
    {
        StringBuilder builder = new StringBuilder();
        builder.Append($"{System.IO.Path.GetFileNameWithoutExtension(fileName)}.{memberName}:{lineNumber}");
        try
        {
            if (message is LogEventInfo logEventInfo)
            {
                builder.Append($" - {logEventInfo}");
            }
            else if (!string.IsNullOrWhiteSpace(message?.ToString()))
            {
                builder.Append($" - {message}");
            }
        }
        catch (Exception e)
        {
            builder.Append($" - Exception: {e.Message}");
            _nLogger.Error(e, builder.ToString());
            throw;
        }
        // Reached only when formatting succeeded; on an exception the Error entry is written
        // instead of this Trace entry.
        _nLogger.Trace(builder.ToString());
    }
    
    public void LogMessageRepository(string objectJson)
    {
        try
        {
            // Null JSON is skipped silently, while an empty string is still written; the three
            // stream methods below follow the same rule.
            if (objectJson != null)
            {
                _messageLogger.Log(LogLevel.Info, objectJson);
            }
        }
        catch (Exception)
        {
            throw;
        }
    }
    public void LogDomainEvent(string objectJson)
    {
        try
        {
            if (objectJson != null)
            {
                _domainEventLogger.Log(LogLevel.Info, objectJson);
            }
        }
        catch (Exception)
        {
            throw;
        }
    }
    
    public void LogHealthMonitorStats(string objectJson)
    {
        try
        {
            if (objectJson != null)
            {
                _healthMonitorStats.Log(LogLevel.Info, objectJson);
            }
        }
        catch (Exception)
        {
            throw;
        }
    }
    public void LogGatewayStatus(string objectJson)
    {
        try
        {
            if (objectJson != null)
            {
                _gatewayStatus.Log(LogLevel.Info, objectJson);
            }
        }
        catch (Exception)
        {
            throw;
        }
    }
}
