/*
 * Registers the OPC EF data layer in DI. A single scoped object serves as the unit-of-work
 * factory, the context provider and the raw SQL executor, and repository classes are found by
 * their names.
 */
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Linq;
using System.Reflection;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.OpcServer.Data.EF.UnitOfWork;
using Galvinia.TraceNetCloud.OpcServer.Data.EF.UnitOfWork.Definitions;

namespace Galvinia.TraceNetCloud.OpcServer.Data.EF.IoC
{
	public static class OpcRepositoryInitializer
	{
		public static void AddOpcEfRepositories(this IServiceCollection services)
		{
			services.AddScoped<IOpcContextFactory, OpcContextFactory>();
			// The three lambdas below forward to this single registration, so within a scope all
			// three interfaces resolve to the same instance.
			services.AddScoped<OpcUnitOfWorkFactoryAndOpcContextProvider>();
			services.AddScoped<IUnitOfWorkFactory>(o => o.GetRequiredService<OpcUnitOfWorkFactoryAndOpcContextProvider>());
			services.AddScoped<IOpcContextProvider>(o => o.GetRequiredService<OpcUnitOfWorkFactoryAndOpcContextProvider>());
			services.AddScoped<IOpcRawSqlExecutor>(o => o.GetRequiredService<OpcUnitOfWorkFactoryAndOpcContextProvider>());

			// Scrutor scan: every class in this assembly whose name ends in Repository is
			// registered as transient under its matching I-prefixed interface.
			services.Scan(scan => scan
				.FromAssemblies(Assembly.GetExecutingAssembly())
				.AddClasses(classes => classes.Where(o => o.Name.EndsWith("Repository")))
				.AsMatchingInterface()
				.WithTransientLifetime());
		}
	}
}
