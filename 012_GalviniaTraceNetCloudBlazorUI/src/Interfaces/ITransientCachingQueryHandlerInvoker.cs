/*
 * Same shape as IQueryHandlerInvoker, told apart only by its interface type.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.BlazorUI.Interfaces;

public interface ITransientCachingQueryHandlerInvoker<in TQuery, out TReturn> where TQuery : IQuery
{
    TReturn Handle(TQuery query);
}
