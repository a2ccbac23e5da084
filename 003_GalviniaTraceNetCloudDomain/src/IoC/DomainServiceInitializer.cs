using Microsoft.Extensions.DependencyInjection;

using Scrutor;

using System;
using System.Linq;
using System.Reflection;

namespace Galvinia.TraceNetCloud.Domain.IoC
{
    /// <summary>
    /// Registers every class in this assembly whose name ends in "Service" or "Validator", mapped
    /// to its matching interface, with a scoped lifetime.
    /// </summary>
    public static class DomainServiceInitializer
    {
        public static void AddDomainServices(this IServiceCollection services)
        {
            services.Scan(scan =>
            {
                scan.FromAssemblies(Assembly.GetExecutingAssembly())
                .AddClasses(classes =>
                {
                    classes.Where(o => o.Name.EndsWith("Service") || o.Name.EndsWith("Validator"));
                })
                .AsMatchingInterface()
                .WithScopedLifetime();
            });
        }
    }
}
