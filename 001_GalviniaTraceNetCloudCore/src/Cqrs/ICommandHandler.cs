/*
 * Synchronous handler; contravariant T lets it accept derived commands.
 */
namespace Galvinia.TraceNetCloud.Core.Cqrs;

public interface ICommandHandler<in T> where T : ICommand
{
    void Handle(T command);
}
