/*
 * Async handler; the cancellation token defaults, so callers may omit it.
 */
namespace Galvinia.TraceNetCloud.Core.Cqrs;

public interface ICommandHandlerAsync<in T> where T : ICommand
{
    Task HandleAsync(T command, CancellationToken cancellationToken = default);
}
