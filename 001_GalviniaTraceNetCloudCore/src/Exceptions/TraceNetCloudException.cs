/*
 * An ApplicationException subtype that carries a message and, optionally, the exception that
 * caused it.
 */
namespace Galvinia.TraceNetCloud.Core.Exceptions;

public class TraceNetCloudException : ApplicationException
{
    public TraceNetCloudException(string message)
        : base(message) { }

    public TraceNetCloudException(string message, Exception innerException)
        : base(message, innerException) { }
}
