/*
 * Registers the message pipeline. The settings provider, message converter and site and gateway id
 * providers are singletons, while the processor and dispatcher are scoped. IDomainEventSubscriber
 * types from this assembly are passed to RegisterAllTypes with a scoped lifetime.
 */
using Microsoft.Extensions.DependencyInjection;
using Galvinia.TraceNetCloud.OpcServer.Data.EF.Repositories;
using Galvinia.TraceNetCloud.OpcServer.Domain.Repositories;
using Galvinia.Util.Interfaces;
using Galvinia.Util.Interfaces.Processors;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.Dalrevik.Interfaces;
using Galvinia.TraceNetCloud.OpcServer.Definitions;
using Galvinia.TraceNetCloud.OpcServer.Processors;
using Galvinia.TraceNetCloud.OpcServer.Services;
using Galvinia.TraceNetCloud.OpcServer.Settings;

namespace Galvinia.TraceNetCloud.OpcServer.IoC;

public static class OpcServerInitializer
{
    public static void AddMessageProcessors(this IServiceCollection services)
    {
        services.AddSingleton<IApplicationSettingsProvider, OpcServerSettingsProvider>();
        services.AddSingleton<IMessageConverter, DomainEventMessageConverter>();
        
        services.AddSingleton<ISiteIdProvider, OpcMessagePrefixProvider>();
        services.AddSingleton<IGatewayIdProvider, GatewayIdProvider>();
        services.AddScoped<IGalviniaMessageProcessor, GalviniaMessageProcessor>();
        // The dispatcher takes IEnumerable<IDomainEventSubscriber>, so it resolves the scoped
        // subscribers of its own scope; registering it as a singleton would tie it to scoped
        // services.
        services.AddScoped<IDomainEventMessageDispatcher, DomainEventMessageDispatcher>();

        services.RegisterAllTypes<IDomainEventSubscriber>(new[] { System.Reflection.Assembly.GetExecutingAssembly() },
            ServiceLifetime.Scoped);
    }
}
