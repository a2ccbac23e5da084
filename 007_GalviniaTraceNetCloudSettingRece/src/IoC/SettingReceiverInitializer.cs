/*
 * Registers the setting receiver's services. Each class in this assembly whose name ends in
 * "Processor" is bound to its matching interface with scoped lifetime. The setting cache and the
 * accumulator are singletons shared by all scopes, and domain event subscribers are registered as
 * scoped.
 */
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using Galvinia.TraceNetCloud.SettingReceiver.Caches;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.SettingReceiver.Settings;
using Galvinia.Util.Interfaces;
using Galvinia.TraceNetCloud.SettingReceiver.Definitions;
using Galvinia.Util.Interfaces.Processors;

namespace Galvinia.TraceNetCloud.SettingReceiver.IoC;

public static class SettingReceiverInitializer
{
    public static void AddMessageProcessors(this IServiceCollection services)
    {
        // AsMatchingInterface binds each class to the interface named "I" plus the class name, so
        // a processor with no such interface is not registered by this scan.
        services.Scan(scan => scan.FromAssemblies(Assembly.GetExecutingAssembly())
            .AddClasses(classes => classes.Where(o => o.Name.EndsWith("Processor")))
            .AsMatchingInterface()
            .WithScopedLifetime());

        services.AddSingleton<IApplicationSettingsProvider, SettingReceiverSettingsProvider>();
        services.AddSingleton<IMessageConverter, MessageConverter>();
        services.AddSingleton<ISettingCache, SettingCache>();
        services.RegisterAllTypes<IDomainEventSubscriber>(new[] { Assembly.GetExecutingAssembly() },
            ServiceLifetime.Scoped);
        services.AddSingleton<ISettingAccumulator, SettingAccumulator>();
    }
}
