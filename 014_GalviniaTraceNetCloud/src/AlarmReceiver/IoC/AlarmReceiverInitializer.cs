/*
 * Wires the alarm receiver's services into the dependency injection container. Message processors
 * from this assembly are found by naming convention and registered per scope. The settings
 * provider, message converter and alarm state cache are registered as singletons, so one cache
 * instance is shared by every scoped processor.
 */
namespace Galvinia.TraceNetCloud.AlarmReceiver.IoC
{
    using System.Reflection;
    using Scrutor;
    using Microsoft.Extensions.DependencyInjection;
    using Galvinia.TraceNetCloud.AlarmReceiver.Caches;
    using Galvinia.TraceNetCloud.AlarmReceiver.Definitions;
    using Galvinia.TraceNetCloud.AlarmReceiver.Settings;
    using Galvinia.Util.Interfaces;
    using Galvinia.Util.Interfaces.Processors;
    using Galvinia.TraceNetCloud.Core.Extensions;

    public static class AlarmReceiverInitializer
    {
        public static void AddMessageProcessors(this IServiceCollection services)
        {
            // Scrutor picks every class in this assembly whose name ends in "Processor" and binds
            // it to its matching interface (class Foo to IFoo), so the processors below resolve by
            // constructor injection without being listed here.
            services.Scan(scan => scan
                .FromAssemblies(Assembly.GetExecutingAssembly())
                .AddClasses(classes => classes.Where(o => o.Name.EndsWith("Processor")))
                .AsMatchingInterface()
                .WithScopedLifetime()
            );

            services.AddSingleton<IApplicationSettingsProvider, AlarmReceiverSettingsProvider>();

            services.AddSingleton<IMessageConverter, MessageConverter>();

            // Passes this assembly and a scoped lifetime to the shared RegisterAllTypes extension
            // for IDomainEventSubscriber.
            services.RegisterAllTypes<IDomainEventSubscriber>(new[] { Assembly.GetExecutingAssembly() }, ServiceLifetime.Scoped);
        }

        public static void AddCaches(this IServiceCollection services)
        {
            // A singleton, so cached alarm states outlive each scope and are shared by all scoped
            // processors.
            services.AddSingleton<IAlarmStateCache, AlarmStateCache>();
        }
    }
}
