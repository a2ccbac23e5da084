/*
 * Registers concrete classes from the given assemblies under a service type T in the dependency
 * injection container. One path reflects over DefinedTypes and needs T among a type's interfaces.
 * The other uses Scrutor scanning with assignability to T, so T may also be a base class. The
 * lifetime-specific wrappers only fix the lifetime argument.
 */
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using Scrutor;

namespace Galvinia.TraceNetCloud.Core.Extensions;

public static class ServiceCollectionExtensions
{
    public static void RegisterAllTypes<T>(this IServiceCollection services, System.Reflection.Assembly[] assemblies, ServiceLifetime lifetime = ServiceLifetime.Transient)
    {
        // GetInterfaces also returns inherited interfaces, and the abstract check drops interfaces
        // and abstract classes.
        var typesFromAssemblies = assemblies.SelectMany(a => a.DefinedTypes.Where(x => x.GetInterfaces().Contains(typeof(T))
            && !x.IsAbstract));

        foreach (var type in typesFromAssemblies)
        {
            // Each match adds its own descriptor, so resolving IEnumerable<T> yields every
            // implementation, and a second call registers duplicates.
            services.Add(new ServiceDescriptor(typeof(T), type, lifetime));
        }
    }

    public static void AddConcreteAsInterface<T>(this IServiceCollection services, ServiceLifetime lifetime,
        params System.Reflection.Assembly[] assemblies)
    {
        // IsTypeOf matches through IsAssignableFrom, so classes implementing T indirectly or
        // deriving from T are included.
        services.Scan(scan => scan
            .FromAssemblies(assemblies)
            .AddClasses(classes => classes
                .Where(o => o.IsTypeOf<T>()))
            .As<T>()
            .WithLifetime(lifetime)
        );
    }

    public static void AddConcreteAsSingletonInterface<T>(this IServiceCollection services, params System.Reflection.Assembly[] assemblies)
    {
        AddConcreteAsInterface<T>(services, ServiceLifetime.Singleton, assemblies);
    }

    public static void AddConcreteAsScopedInterface<T>(this IServiceCollection services, params System.Reflection.Assembly[] assemblies)
    {
        AddConcreteAsInterface<T>(services, ServiceLifetime.Scoped, assemblies);
    }

    public static void AddConcreteAsTransientInterface<T>(this IServiceCollection services, params System.Reflection.Assembly[] assemblies)
    {
        AddConcreteAsInterface<T>(services, ServiceLifetime.Transient, assemblies);
    }
}
