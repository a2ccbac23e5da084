/*
 * Registers the core services on a service collection. The connection string provider and the
 * audit service are singletons, and the file repository is transient. One DomainEventCollector per
 * scope is exposed through six event interfaces, so any code that resolves one of them within a
 * scope shares that instance.
 */
using Microsoft.Extensions.DependencyInjection;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Core.Domain;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Core.Repositories;
using Galvinia.TraceNetCloud.Core.Services;

namespace Galvinia.TraceNetCloud.Core.IoC;

public static class CoreInitializer
{
    public static void AddCoreServices(this IServiceCollection services)
    {
        // Singletons are built once and shared by every scope.
        services.AddSingleton<IConnectionStringProvider, ConnectionStringProvider>();
        services.AddSingleton<IDomainEventAuditService, DomainEventAuditService>();
        // SetIsoFilePath changes the folder of the instance, so each user gets its own.
        services.AddTransient<IFileRepository, FileRepository>();

        // One collector per scope collects the events and publishes them through each interface.
        services.AddScoped<DomainEventCollector>();
        // A factory is used here instead of AddScoped<IDomainEventCollector,
        // DomainEventCollector>, which would build a separate collector for each interface.
        // Resolving the concrete registration keeps a single collector per scope.
        services.AddScoped<IDomainEventCollector>(o => o.GetRequiredService<DomainEventCollector>());
        services.AddScoped<IPreCommitDomainEventPublisher>(o => o.GetRequiredService<DomainEventCollector>());
        services.AddScoped<IPostCommitDomainEventPublisher>(o => o.GetRequiredService<DomainEventCollector>());
        services.AddScoped<IDomainEventAuditPublisher>(o => o.GetRequiredService<DomainEventCollector>());
        services.AddScoped<IFilterDomainEvents>(o => o.GetRequiredService<DomainEventCollector>());
        services.AddScoped<IModifyDomainEvents>(o => o.GetRequiredService<DomainEventCollector>());
    }
}
