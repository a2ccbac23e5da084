/*
 * Reports an exception by posting the fixed name "Exception" with its message, source and data to
 * a fixed endpoint. It goes through RestHelper.AlwaysSendRestMessageAsync, which skips the
 * cooldown check and logs failures instead of throwing.
 */
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Command.Helpers;
using Galvinia.TraceNetCloud.Core.Interface;
using System;

namespace Galvinia.TraceNetCloud.Command.ExceptionHandlers;

public class InterceptCommandException(ILogHelper logHelper) : IInterceptCommandException
{
    private readonly string _restResource = "v1/event/genericexceptionhandler";

    public void InterceptException(Exception ex, string restUrl)
    {
        var errorObject = new { typeof(Exception).Name, ex.Message, ex.Source, ex.Data };
        RestHelper.AlwaysSendRestMessageAsync(restUrl, logHelper, _restResource, errorObject);
    }
}
