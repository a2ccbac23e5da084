/*
 * TReturn stays invariant because Task<TReturn> is a class, not an interface.
 */
namespace Galvinia.TraceNetCloud.Core.Cqrs;

public interface IQueryHandlerAsync<in TQuery, TReturn> where TQuery : IQuery
{
    Task<TReturn> HandleAsync(TQuery query, CancellationToken cancellationToken = default);
}
