/*
 * Three interception contracts, one per exception kind: any Exception, TraceNetCloudException and
 * TraceNetCloudValidationException. Each InterceptException receives the exception together with a
 * REST URL string.
 */
using System;
using Galvinia.TraceNetCloud.Core.Exceptions;

namespace Galvinia.TraceNetCloud.Core.Interface
{
    public interface IInterceptCommandException
    {
        void InterceptException(Exception ex, string restUrl);
    }

    public interface IInterceptTraceNetCloudException
    {
        void InterceptException(TraceNetCloudException ex, string restUrl);
    }

    public interface IInterceptTraceNetCloudValidationException
    {
        void InterceptException(TraceNetCloudValidationException ex, string restUrl);
    }
}
