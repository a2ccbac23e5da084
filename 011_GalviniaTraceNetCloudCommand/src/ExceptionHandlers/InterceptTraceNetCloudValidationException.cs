/*
 * Posts a TraceNetCloudValidationException to the generic exception endpoint through
 * RestHelper.AlwaysSendRestMessageAsync, sending the fixed name "TraceNetCloudValidationException"
 * with the message, source and data. InterceptException returns without waiting for the post, and
 * the helper logs errors rather than throwing them.
 */
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Command.Helpers;
using Galvinia.TraceNetCloud.Core.Exceptions;
using Galvinia.TraceNetCloud.Core.Interface;

namespace Galvinia.TraceNetCloud.Command.ExceptionHandlers;

public class InterceptTraceNetCloudValidationException(ILogHelper logHelper) : IInterceptTraceNetCloudValidationException
{
    private readonly string _restResource = "v1/event/genericexceptionhandler";

    public void InterceptException(TraceNetCloudValidationException ex, string restUrl)
    {
        var errorObject = new { typeof(TraceNetCloudValidationException).Name, ex.Message, ex.Source, ex.Data };
        RestHelper.AlwaysSendRestMessageAsync(restUrl, logHelper, _restResource, errorObject);
    }
}
