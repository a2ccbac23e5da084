using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Galvinia.TraceNetCloud.Core.Configuration;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;

namespace Galvinia.TraceNetCloud.Core.IoC;

/// <summary>
/// Registers each configuration service as a singleton, so one instance is shared for the
/// container's lifetime.
/// </summary>
public static class ConfigurationInitializer
{
    public static void AddConfiguration(this IServiceCollection services)
    {
        services.AddJsonConfiguration();
        services.AddRegistryConfiguration();
        services.AddSingleton<IGenesisServerSettingsProvider, GenesisServerSettingsProvider>();
    }

    private static void AddJsonConfiguration(this IServiceCollection services)
    {
        var builder = new ConfigurationBuilder();
        // No sources are added before Build, so the IConfiguration registered here holds no keys.
        services.AddSingleton((IConfiguration)builder.Build());
        services.AddSingleton<IJsonConfiguration, JsonConfiguration>();
    }

    private static void AddRegistryConfiguration(this IServiceCollection services)
    {
        services.AddSingleton<IRegistryConfiguration, RegistryConfiguration>();
    }
}
