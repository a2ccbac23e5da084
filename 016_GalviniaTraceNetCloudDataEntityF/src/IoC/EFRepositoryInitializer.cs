/*
 * Registers the data layer's services for dependency injection. It adds two singletons, scoped
 * context and unit-of-work services, and transient dependency bundles. It also adds every class in
 * this assembly whose name ends in Repository or RepositoryEF. One call to
 * AddEntityFrameworkRepositories on the service collection wires the whole layer.
 */
#nullable enable

using System.Linq;
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using Scrutor;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Data.EntityFramework.UnitOfWork.Definitions;
using Galvinia.TraceNetCloud.Domain.Services.Circuits.Definitions;
using Galvinia.TraceNetCloud.Domain.Services.Panels.Definitions;
using Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions;
using Galvinia.TraceNetCloud.Data.EntityFramework.UnitOfWork;
using Galvinia.TraceNetCloud.Data.EntityFramework.Utility;
using Galvinia.TraceNetCloud.Domain.Services.Circuits;
using Galvinia.TraceNetCloud.Domain.Services.Panels;
using Galvinia.TraceNetCloud.Domain.Services.Controllers;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.IoC
{
    public static class EFRepositoryInitializer
    {
        public static void AddEntityFrameworkRepositories(this IServiceCollection services)
        {
            // Singletons, so one instance serves every scope.
            services.AddSingleton<IConnectionStringTester, ConnectionStringTester>();
            services.AddSingleton<IIdentityGenerationService, SqlIdentityGenerationService>();

            services.AddScoped<IEfContextFactory, EfContextFactory>();
            // One scoped EfUnitOfWorkFactoryAndEfContextProvider is registered as itself, and the
            // next three interfaces resolve to that same instance, so within one scope they share
            // its state. Registering each interface with its own AddScoped<I, T> would create
            // separate instances.
            services.AddScoped<EfUnitOfWorkFactoryAndEfContextProvider>();
            services.AddScoped<IUnitOfWorkFactory>(o => o.GetRequiredService<EfUnitOfWorkFactoryAndEfContextProvider>());
            services.AddScoped<IEfContextProvider>(o => o.GetRequiredService<EfUnitOfWorkFactoryAndEfContextProvider>());
            services.AddScoped<IEfRawSqlExecutor>(o => o.GetRequiredService<EfUnitOfWorkFactoryAndEfContextProvider>());

            // Transient, so each resolution gets a new instance.
            services.AddTransient<IControllerBaseDependencies, ControllerBaseDependencies>();
            services.AddTransient<ICircuitBaseDependencies, CircuitBaseDependencies>();
            services.AddTransient<IPanelBaseDependencies, PanelBaseDependencies>();

            services.Scan(scan =>
                scan.FromAssemblies(Assembly.GetExecutingAssembly())
                .AddClasses(classes => classes.Where(o => o.Name.EndsWith("Repository")))
                    .AsMatchingInterface()
                    .WithTransientLifetime()
                .AddClasses(classes => classes.Where(o => o.Name.EndsWith("RepositoryEF")))
                    .AsMatchingInterface()
                    .WithTransientLifetime());
        }
    }
}
