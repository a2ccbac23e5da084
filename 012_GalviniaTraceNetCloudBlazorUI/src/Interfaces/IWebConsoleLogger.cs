/*
 * Logs any object, in synchronous and asynchronous forms.
 */
namespace Galvinia.TraceNetCloud.BlazorUI.Interfaces;

public interface IWebConsoleLogger
{
    void Log(object message);
    Task LogAsync(object message);
}
