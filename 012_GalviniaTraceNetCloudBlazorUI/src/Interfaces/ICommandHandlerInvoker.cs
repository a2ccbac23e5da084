/*
 * Runs one command; contravariant T lets a handler for a base command type serve derived commands.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.BlazorUI.Interfaces;

public interface ICommandHandlerInvoker<in T> where T : ICommand
{
    void Handle(T command);
}
