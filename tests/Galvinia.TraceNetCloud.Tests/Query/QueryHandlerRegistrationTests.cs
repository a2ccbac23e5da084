/*
 * Registers the query layer on a bare ServiceCollection and inspects only the descriptors, never
 * building a provider.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Dalrevik.Interfaces;
using Galvinia.TraceNetCloud.Query.Caches.Interfaces;
using Galvinia.TraceNetCloud.Query.IoC;
using Galvinia.TraceNetCloud.Query.Services;
using Galvinia.Util.Interfaces.Processors;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Galvinia.TraceNetCloud.Tests.Query;

/// <summary>
/// AddQueryHandlers as every program calls it: the registrations only, nothing is resolved, so no
/// database is reached.
/// </summary>
public class QueryHandlerRegistrationTests
{
    [Fact]
    public void AddQueryHandlers_registers_every_query_handler_and_the_query_services()
    {
        var services = new ServiceCollection();
        services.AddQueryHandlers();

        // Reflection collects each closed IQueryHandler<,> that any concrete class in the query
        // assembly implements; a class with several handler interfaces contributes each one.
        var handlerInterfaces = typeof(QueryHandlerInitializer).Assembly.GetTypes()
            .Where(t => t is { IsClass: true, IsAbstract: false })
            .SelectMany(t => t.GetInterfaces())
            .Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IQueryHandler<,>))
            .ToList();

        // This guards against an empty scan, which would let the next check pass without testing
        // anything.
        Assert.NotEmpty(handlerInterfaces);
        // Only a descriptor with that exact service type counts; which implementation is
        // registered for it is not checked.
        Assert.All(handlerInterfaces, i => Assert.Contains(services, d => d.ServiceType == i));

        foreach (var type in new[] { typeof(ISiteIdProvider), typeof(IGatewayIdProvider), typeof(ISiteSettingsProvider), typeof(IT2000Mapper), typeof(IQueryRunner) })
        {
            Assert.Contains(services, d => d.ServiceType == type);
        }

        // The same call must also register both message mutators.
        Assert.Contains(services, d => d.ServiceType == typeof(IOrderedInboundMessageMutator));
        Assert.Contains(services, d => d.ServiceType == typeof(IOrderedOutboundMessageMutator));
    }
}
