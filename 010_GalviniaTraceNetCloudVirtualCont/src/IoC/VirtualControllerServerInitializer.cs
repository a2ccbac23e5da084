/*
 * Registers this assembly's services in the dependency injection container through two extension
 * methods on IServiceCollection. AddMessageProcessors scans the executing assembly for classes
 * named with a "Processor" suffix and registers each under its matching interface, per scope. It
 * also registers both subscriber interfaces per scope, plus a singleton converter and settings
 * provider. AddCaches adds the trace cache.
 */
using Microsoft.Extensions.DependencyInjection;
using Scrutor;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.VirtualControllerServer.Caches;
using Galvinia.TraceNetCloud.VirtualControllerServer.Definitions;
using Galvinia.TraceNetCloud.VirtualControllerServer.Settings;
using Galvinia.Util.Interfaces;
using Galvinia.Util.Interfaces.Processors;

namespace Galvinia.TraceNetCloud.VirtualControllerServer.IoC
{
    public static class VirtualControllerServerInitializer
    {

        public static void AddMessageProcessors(this IServiceCollection services)
        {
            services.Scan(scan =>
            {
                // AsMatchingInterface binds only the interface named "I" plus the class name, so a
                // processor without such an interface is not registered.
                scan.FromAssemblies(System.Reflection.Assembly.GetExecutingAssembly())
                    .AddClasses(classes => classes.Where(o => o.Name.EndsWith("Processor"))).
                    AsMatchingInterface()
                    .WithScopedLifetime();
            });

            services.AddSingleton<IMessageConverter, MessageConverter>();
            services.AddSingleton<IApplicationSettingsProvider, VirtualControllerServerSettingsProvider>();
            services.RegisterAllTypes<IDomainEventSubscriber>(new[] { System.Reflection.Assembly.GetExecutingAssembly() }, ServiceLifetime.Scoped);
            services.RegisterAllTypes<IEmbryxMessageSubscriber>(new[] { System.Reflection.Assembly.GetExecutingAssembly() }, ServiceLifetime.Scoped);
        }

        public static void AddCaches(this IServiceCollection services)
        {
            // A singleton, so every scope shares one cache instance.
            services.AddSingleton<ISteamTraceCache, SteamTraceCache>();
        }


    }
}
