/*
 * Resolves the handler for TQuery and TReturn from a new dependency injection scope, runs it and
 * returns its result. No user name is passed into the scope, unlike the command invoker.
 */
using Microsoft.Extensions.DependencyInjection;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.BlazorUI.Services.Invokers
{
    public class QueryHandlerInvoker<TQuery, TReturn> : IQueryHandlerInvoker<TQuery, TReturn> where TQuery : IQuery
    {
        private readonly IServiceScopeFactory _serviceScopeFactory;

        public QueryHandlerInvoker(IServiceScopeFactory serviceScopeFactory)
        {
            _serviceScopeFactory = serviceScopeFactory;
        }

        public TReturn Handle(TQuery query)
        {
            using (var scope = _serviceScopeFactory.CreateScope())
            {
                var handler = scope.ServiceProvider.GetService<IQueryHandler<TQuery, TReturn>>();
                // The scope, with every scoped service it created, is disposed as soon as this
                // return completes.
                return handler.Handle(query);
            }
        }
    }
}
