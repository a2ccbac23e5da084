/*
 * Synchronous query handler; contravariant query type and covariant return type.
 */
namespace Galvinia.TraceNetCloud.Core.Cqrs;

public interface IQueryHandler<in TQuery, out TReturn> where TQuery : IQuery
{
    TReturn Handle(TQuery query);
}
