/*
 * Registers the health monitor's classes in the dependency container: convention-scanned
 * singletons, two fixed settings providers and scoped IHealthMonitorService implementations, with
 * the user provider added by a separate call.
 */
using Microsoft.Extensions.DependencyInjection;
using Galvinia.TraceNetCloud.Core.Configuration;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.HealthMonitor.Definitions;
using Galvinia.TraceNetCloud.HealthMonitor.Settings;
using Galvinia.Util.Interfaces;

namespace Galvinia.TraceNetCloud.HealthMonitor.Ioc;

public static class HealthMonitorInitializer
{
    public static void AddHealthMonitorProcessors(this IServiceCollection services)
    {
        // Only classes in this assembly whose names end in Service, Processor or Monitor are
        // registered, each under the interface matching its own name. A class without such an
        // interface gets no registration here.
        services.Scan(scan => scan
            .FromAssemblies([System.Reflection.Assembly.GetExecutingAssembly()])
            .AddClasses(classes => classes.Where(o => o.Name.EndsWith("Service") || o.Name.EndsWith("Processor") || o.Name.EndsWith("Monitor")))
            .AsMatchingInterface()
            .WithSingletonLifetime());
        services.AddSingleton<IGenesisServerSettingsProvider, GenesisServerSettingsProvider>();
        services.AddSingleton<IApplicationSettingsProvider, HealthMonitorSettingsProvider>();

        services.RegisterAllTypes<IHealthMonitorService>([System.Reflection.Assembly.GetExecutingAssembly()], ServiceLifetime.Scoped);
    }

    public static void AddUserProvider(this IServiceCollection services)
    {
        services.AddSingleton<IUserProvider, HealthMonitorUserProvider>();
    }
}
