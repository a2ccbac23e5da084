namespace Galvinia.TraceNetCloud.Core.Cqrs;

/// <summary>
/// Marker for the commands that ICommandHandler and ICommandHandlerAsync accept.
/// </summary>
public interface ICommand
{
}
