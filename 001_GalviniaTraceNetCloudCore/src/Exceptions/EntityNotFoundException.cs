/*
 * An exception type that carries only a message and derives directly from Exception.
 */
namespace Galvinia.TraceNetCloud.Core.Exceptions;

public class EntityNotFoundException : Exception
{
    public EntityNotFoundException(string message) : base(message) { }
}
