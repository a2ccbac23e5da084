/*
 * Posts a TraceNetCloudException's message, source and data, labeled "TraceNetCloudException", to
 * the generic exception endpoint through RestHelper.AlwaysSendRestMessageAsync. The returned task
 * is not awaited, and a failed post starts the helper's thirty-second cooldown for
 * SendRestMessageAsync callers.
 */
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Command.Helpers;
using Galvinia.TraceNetCloud.Core.Exceptions;
using Galvinia.TraceNetCloud.Core.Interface;

namespace Galvinia.TraceNetCloud.Command.ExceptionHandlers;

public class InterceptTraceNetCloudException(ILogHelper logHelper) : IInterceptTraceNetCloudException
{
    private readonly string _restResource = "v1/event/genericexceptionhandler";

    public void InterceptException(TraceNetCloudException ex, string restUrl)
    {
        var errorObject = new { typeof(TraceNetCloudException).Name, ex.Message, ex.Source, ex.Data };
        RestHelper.AlwaysSendRestMessageAsync(restUrl, logHelper, _restResource, errorObject);
    }
}
