/*
 * Registers the program's configuration services in a dependency injection container: one
 * IConfiguration built from layered JSON files, plus singleton JSON, registry and server-settings
 * providers.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Galvinia.TraceNetCloud.Core.Configuration;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;

namespace Galvinia.TraceNetCloud.Core.IoC;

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
        // The same files, base directory and environment overlay that GenesisServerSettingsProvider
        // reads.
        var environment = Environment.GetEnvironmentVariable("ASPNETCORE_ENVIRONMENT") ?? "Production";
        // Later files override earlier ones key by key, and all are optional, so missing files add
        // nothing; with the environment variable unset, the Production overlays are read.
        var builder = new ConfigurationBuilder()
            .SetBasePath(AppDomain.CurrentDomain.BaseDirectory)
            .AddJsonFile("appsettings.json", optional: true)
            .AddJsonFile($"appsettings.{environment}.json", optional: true)
            .AddJsonFile("config.json", optional: true)
            .AddJsonFile($"config.{environment}.json", optional: true);
        // Built once here, during registration; the cast makes the singleton resolve as
        // IConfiguration rather than as the built concrete type.
        services.AddSingleton((IConfiguration)builder.Build());
        services.AddSingleton<IJsonConfiguration, JsonConfiguration>();
    }

    private static void AddRegistryConfiguration(this IServiceCollection services)
    {
        services.AddSingleton<IRegistryConfiguration, RegistryConfiguration>();
    }
}
