/*
 * Registers the device receiver's services. Each class in this assembly whose name ends in
 * "Processor" is added as scoped under its name-matching interface. The settings provider, message
 * converter, both caches and the setting accumulator are singletons. Domain-event subscribers are
 * registered as scoped.
 */
using Microsoft.Extensions.DependencyInjection;
using System.Reflection;
using Scrutor;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.DeviceReceiver;
using Galvinia.TraceNetCloud.DeviceReceiver.Caches;
using Galvinia.TraceNetCloud.DeviceReceiver.Definitions;
using Galvinia.TraceNetCloud.DeviceReceiver.Settings;
using Galvinia.TraceNetCloud.SettingReceiver.Caches;
using Galvinia.TraceNetCloud.SettingReceiver.Definitions;
using Galvinia.Util.Interfaces;
using Galvinia.Util.Interfaces.Processors;

namespace Galvinia.TraceNetCloud.DeviceReceiver.IoC
{
    public static class DeviceReceiverInitializer
    {
        public static void AddMessageProcessors(this IServiceCollection services)
        {
            // AsMatchingInterface pairs a class with the interface named "I" plus the class name,
            // such as ConfigStatusMessageProcessor with IConfigStatusMessageProcessor.
            services.Scan(scan =>
                scan.FromAssemblies(Assembly.GetExecutingAssembly())
                    .AddClasses(classes => classes.Where(o => o.Name.EndsWith("Processor")))
                    .AsMatchingInterface()
                    .WithScopedLifetime());

            services.AddSingleton<IApplicationSettingsProvider, DeviceReceiverSettingsProvider>();
            services.AddSingleton<IMessageConverter, MessageConverter>();
            // As singletons, each cache has one instance and one timer per container, and its
            // first database load runs when it is first resolved.
            services.AddSingleton<IGenesisDuoCache, GenesisDuoCache>();
            services.AddSingleton<IDeviceRegistrationCache, DeviceRegistrationCache>();

            // subscribers
            services.RegisterAllTypes<IDomainEventSubscriber>(new[] { Assembly.GetExecutingAssembly() }, ServiceLifetime.Scoped);

            // settings
            services.AddSingleton<ISettingAccumulator, SettingAccumulator>();
        }
    }
}
