using System;
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using Scrutor;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.ReadingReceiver.Caches;
using Galvinia.TraceNetCloud.ReadingReceiver.Definitions;
using Galvinia.TraceNetCloud.ReadingReceiver.Settings;
using Galvinia.Util.Interfaces;
using Galvinia.Util.Interfaces.Processors;

namespace Galvinia.TraceNetCloud.ReadingReceiver.IoC;

/// <summary>
/// Registers the reading receiver's own services. It scans this assembly for pre-start operations,
/// processors and domain event subscribers, and adds the settings provider, message converter,
/// reading accumulator and live reading cache.
/// </summary>
public static class ReadingReceiverInitializer
{
    public static void AddMessageProcessors(this IServiceCollection services)
    {
        services.RegisterAllTypes<IPreStartOperation>(new[] { Assembly.GetExecutingAssembly() }, ServiceLifetime.Transient);

        services.Scan(scan => scan
           .FromAssemblies(Assembly.GetExecutingAssembly())
           .AddClasses(classes => classes.Where(o => o.Name.EndsWith("Processor")))
           .AsMatchingInterface()
           .WithScopedLifetime());

        services.AddSingleton<IApplicationSettingsProvider, ReadingReceiverSettingsProvider>();
        services.AddSingleton<IMessageConverter, MessageConverter>();
        services.RegisterAllTypes<IDomainEventSubscriber>(new[] { Assembly.GetExecutingAssembly() }, ServiceLifetime.Scoped);
        services.AddMemoryCache();
        services.AddSingleton<IReadingAccumulator, ReadingAccumulator>();
        // These are singletons, so one accumulator and one lookup cache, with its refresh timer,
        // are shared by every scoped processor for the life of the process.
        services.AddSingleton<IDeviceLiveReadingLookupCache, DeviceLiveReadingLookupCache>();
    }
}
