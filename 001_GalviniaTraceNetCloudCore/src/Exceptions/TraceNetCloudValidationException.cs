/*
 * An ApplicationException subtype, unrelated by inheritance to the other exceptions here, built
 * from a message with or without an inner exception.
 */
namespace Galvinia.TraceNetCloud.Core.Exceptions;

public class TraceNetCloudValidationException : ApplicationException
{
    public TraceNetCloudValidationException(string message) : base(message)
    {
    }

    public TraceNetCloudValidationException(string message, Exception innerException) : base(message, innerException) { }
}
