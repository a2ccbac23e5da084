/*
 * Runs one query and returns its result; variance permits base-query handlers and wider result
 * types.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.BlazorUI.Interfaces;

public interface IQueryHandlerInvoker<in TQuery, out TReturn> where TQuery : IQuery
{
    TReturn Handle(TQuery query);
}
