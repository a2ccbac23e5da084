/*
 * Registers the message receiver's processors, services and domain event subscribers with the
 * dependency injection container. Processors are found by scanning this assembly, while the four
 * listed services are singletons shared across scopes.
 */
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using Scrutor;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.MessageReceiver.Services;
using Galvinia.TraceNetCloud.MessageReceiver.Services.Definitions;
using Galvinia.TraceNetCloud.MessageReceiver.Settings;
using Galvinia.Util.Interfaces;
using Galvinia.Util.Interfaces.Processors;

namespace Galvinia.TraceNetCloud.MessageReceiver.IoC
{
    public static class MessageReceiverInitializer
    {
        public static void AddMessageProcessors(this IServiceCollection services)
        {
            services.Scan(scan => scan
                .FromAssemblies(Assembly.GetExecutingAssembly())
                .AddClasses(classes => classes
                    .Where(o => o.Name.EndsWith("Processor"))).AsMatchingInterface()
                .WithScopedLifetime());

            services.AddSingleton<IApplicationSettingsProvider, MessageReceiverSettingsProvider>();
            services.AddSingleton<INetworkDeviceCommunicationMonitor, NetworkDeviceCommunicationMonitor>();
            services.AddSingleton<IClockSyncService, ClockSyncService>();
            services.AddSingleton<IMessageConverter, MessageConverter>();

            services.RegisterAllTypes<IDomainEventSubscriber>(new[] { Assembly.GetExecutingAssembly() },
                ServiceLifetime.Scoped);
        }
    }
}
