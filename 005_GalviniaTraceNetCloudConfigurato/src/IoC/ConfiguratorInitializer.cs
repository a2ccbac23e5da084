using Microsoft.Extensions.DependencyInjection;
using Galvinia.TraceNetCloud.Configurator.Interfaces;
using Galvinia.TraceNetCloud.Configurator.Services;

namespace Galvinia.TraceNetCloud.Configurator.IoC;

public static class ConfiguratorInitializer
{
    /// <summary>
    /// Everything is a singleton, so ServiceManager's service list is captured once for the process
    /// lifetime.
    /// </summary>
    public static void AddConfigurationServices(this IServiceCollection services)
    {
#if !NETFRAMEWORK
        // EF Core 8 contexts: not part of the net48 build (see the project file).
        services.AddSingleton<IDatabaseMigrator, DatabaseMigrator>();
        services.AddSingleton<IDatabaseMigrationChecker, DatabaseMigrationChecker>();
#endif
        services.AddSingleton<IDatabaseUserCreator, DatabaseUserCreator>();
        services.AddSingleton<IServiceManager, ServiceManager>();
        services.AddSingleton<IIisManager, IisManager>();
    }
}
