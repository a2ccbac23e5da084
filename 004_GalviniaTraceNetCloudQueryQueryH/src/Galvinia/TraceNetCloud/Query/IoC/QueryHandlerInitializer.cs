/*
 * Registers the query layer's services in the dependency-injection container: shared setting
 * providers, the T2000 address mapper, assembly-scanned services, query handlers and message
 * mutators, and the Dapper query runner. AddQueryHandlers must run at startup, before any of these
 * types are resolved.
 */
using Microsoft.Extensions.DependencyInjection;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Dalrevik.Interfaces;
using Galvinia.TraceNetCloud.Query.Caches;
using Galvinia.TraceNetCloud.Query.Caches.Interfaces;
using Galvinia.TraceNetCloud.Query.Services;
using Galvinia.Util.Interfaces.Processors;

namespace Galvinia.TraceNetCloud.Query.IoC;

public static class QueryHandlerInitializer
{
    public static void AddQueryHandlers(this IServiceCollection services)
    {
        services.AddSingleton<SwordfishSettingProviderService>();
        // All three interfaces resolve to the single SwordfishSettingProviderService instance, so
        // they share its state instead of each getting a separate copy.
        services.AddSingleton<IGatewayIdProvider>(o => o.GetRequiredService<SwordfishSettingProviderService>());
        services.AddSingleton<ISiteIdProvider>(o => o.GetRequiredService<SwordfishSettingProviderService>());
        services.AddSingleton<ISiteSettingsProvider>(o => o.GetRequiredService<SwordfishSettingProviderService>());
        
        // A singleton matters here: the T2000Mapper constructor loads the maps and starts a
        // five-minute refresh timer, so extra instances would duplicate the database queries and
        // timers.
        services.AddSingleton<IT2000Mapper, T2000Mapper>();

        // Classes whose names end in Service bind to their matching interface; the mutators are
        // singletons, so each T2000 mutator keeps one reference to the shared mapper.
        services.Scan(scan => scan.FromAssemblies(typeof(QueryHandlerInitializer).Assembly)
            .AddClasses(classes => classes.Where(o => o.Name.EndsWith("Service")))
            .AsMatchingInterface()
            .WithTransientLifetime()
            //Request handlers need to be transient because they may use the DbContext, which need to be per request.
            .AddClasses(o => o.AssignableTo(typeof(IQueryHandler<,>)))
            .AsImplementedInterfaces()
            .WithTransientLifetime()
                // Mutators must be registered here or they will not get instantiated and run 
            .AddClasses(o => o.AssignableTo(typeof(IOrderedInboundMessageMutator)))
            .AsImplementedInterfaces()
            .WithSingletonLifetime()
            .AddClasses(o => o.AssignableTo(typeof(IOrderedOutboundMessageMutator)))
            .AsImplementedInterfaces()
            .WithSingletonLifetime());

        services.AddSingleton<IQueryRunner, DapperQueryRunner>();
    }
}
