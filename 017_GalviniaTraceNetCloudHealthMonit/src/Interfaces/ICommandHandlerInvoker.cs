using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.HealthMonitor.Interfaces;

/// <summary>
///     Command invoker
///     Allows command services to execute commands through the invoker
/// </summary>
/// <typeparam name="T">T is a Command type </typeparam>
public interface ICommandHandlerInvoker<in T> where T : ICommand
{
    /// <summary>
    ///     The Handle method
    /// </summary>
    /// <param name="command"> Command to be invoked</param>
    void Handle(T command);
}
