/*
 * Query runner whose optional forceRefresh flag, false by default, is its only difference from the
 * plain and transient invokers.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.BlazorUI.Interfaces;

public interface IPersistentCachingQueryHandlerInvoker<in TQuery, out TReturn> where TQuery : IQuery
{
    TReturn Handle(TQuery query, bool forceRefresh = false);
}
