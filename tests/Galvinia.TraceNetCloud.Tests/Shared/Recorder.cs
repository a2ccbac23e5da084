using System.Collections.Concurrent;
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Tests.Shared;

/// <summary>
/// A command handler that keeps the commands it is given (after running onHandle, if any) in place of
/// the SQL-backed handler.
/// </summary>
public sealed class Recorder<T>(Action<T>? onHandle = null) : ICommandHandler<T> where T : ICommand
{
    public ConcurrentQueue<T> Commands { get; } = new();

    public void Handle(T command)
    {
        onHandle?.Invoke(command);
        Commands.Enqueue(command);
    }
}
