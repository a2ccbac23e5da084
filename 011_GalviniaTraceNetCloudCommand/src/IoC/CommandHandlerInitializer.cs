/*
 * Adds the command side's services to the dependency injection container through the single entry
 * point AddCommandHandlers. Command handlers are found by scanning the assembly, and domain event
 * subscribers are registered from it by type. Interceptors and caches are registered one by one.
 * Message handlers, the message collector and the saga orchestrator are each registered once as
 * their concrete class. Interface registrations then resolve to that same instance, so every
 * interface shares one object for the scope or for the application's lifetime.
 */
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using Scrutor;
using Galvinia.TraceNetCloud.Command.Caches;
using Galvinia.TraceNetCloud.Command.CommandHandlers;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Controllers.Commands;
using Galvinia.TraceNetCloud.Command.Collectors;
using Galvinia.TraceNetCloud.Command.ExceptionHandlers;
using Galvinia.TraceNetCloud.Command.Interfaces;
using Galvinia.TraceNetCloud.Command.Sagas;
using Galvinia.TraceNetCloud.Command.Sagas.T2000CardReplacement;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.Util.Interfaces;

namespace Galvinia.TraceNetCloud.Command.IoC;

public static class CommandHandlerInitializer
{
    /// <summary>
    /// Each explicit Add call appends a registration, so calling this twice would register the
    /// explicitly added services twice.
    /// </summary>
    public static void AddCommandHandlers(this IServiceCollection services)
    {
        services.RegisterCommandHandlers();
        services.RegisterTransactedCommandHandlerDependencies();
        services.RegisterDomainEventSubscribers();
        services.RegisterEmbryxMessageCollector();
        services.RegisterAddChildMessageHandler();
        services.RegisterRemoveChildMessageHandler();
        services.RegisterCaches();
        services.RegisterSagas();
    }

    private static void RegisterCommandHandlers(this IServiceCollection services)
    {
        // Every class in this assembly that implements a closed form of ICommandHandler<> is
        // registered under all of its interfaces. Transient lifetime gives a new handler on every
        // resolve.
        services.Scan(scan => scan
            .FromAssemblies(Assembly.GetExecutingAssembly())
            .AddClasses(o => o.AssignableTo(typeof(ICommandHandler<>)))
            .AsImplementedInterfaces()
            .WithTransientLifetime()
        );
    }

    private static void RegisterTransactedCommandHandlerDependencies(this IServiceCollection services)
    {
        // These interceptors and the dependency bundle are transient, so none of them keeps state
        // between resolves.
        services.AddTransient<IInterceptTraceNetCloudValidationException, InterceptTraceNetCloudValidationException>();
        services.AddTransient<IInterceptTraceNetCloudException, InterceptTraceNetCloudException>();
        services.AddTransient<IInterceptCommandException, InterceptCommandException>();
        services.AddTransient<ITransactedCommandHandlerDependencies, TransactedCommandHandlerDependencies>();
    }

    private static void RegisterDomainEventSubscribers(this IServiceCollection services)
    {
        // Both kinds of subscriber are taken from this assembly only, and both are transient.
        services.RegisterAllTypes<IPreCommitDomainEventSubscriber>(new[] { typeof(CommandHandlerInitializer).Assembly }, ServiceLifetime.Transient);
        services.RegisterAllTypes<IPostCommitDomainEventSubscriber>(new[] { typeof(CommandHandlerInitializer).Assembly }, ServiceLifetime.Transient);
    }

    private static void RegisterEmbryxMessageCollector(this IServiceCollection services)
    {
        // The factories below resolve this scoped instance, so within one scope the collector and
        // the publisher interfaces are the same object.
        services.AddScoped<EmbryxMessageCollector>();
        services.AddScoped(o => o.GetRequiredService<EmbryxMessageCollector>() as IEmbryxMessageCollector);
        services.AddScoped(o => o.GetRequiredService<EmbryxMessageCollector>() as IEmbryxMessagePublisher);
    }

    private static void RegisterAddChildMessageHandler(this IServiceCollection services)
    {
        // As a singleton, this one instance serves the handler and both listener interfaces for
        // the container's lifetime.
        services.AddSingleton<AddChildMessageHandler>();
        services.AddSingleton(o => o.GetRequiredService<AddChildMessageHandler>() as IAddChildMessageHandler);
        services.AddSingleton(o => o.GetRequiredService<AddChildMessageHandler>() as IDeviceRegistrationListener);
        services.AddSingleton(o => o.GetRequiredService<AddChildMessageHandler>() as IEmbryxMessageHandler);
    }

    private static void RegisterRemoveChildMessageHandler(this IServiceCollection services)
    {
        services.AddSingleton<RemoveChildMessageHandler>();
        services.AddSingleton(o => o.GetRequiredService<RemoveChildMessageHandler>() as IRemoveChildMessageHandler);
        // RemoveChildMessageHandler is registered under the same two interfaces as
        // AddChildMessageHandler. Resolving a list of either interface yields both handlers, while
        // resolving a single one yields RemoveChildMessageHandler, the last one registered.
        services.AddSingleton(o => o.GetRequiredService<RemoveChildMessageHandler>() as IDeviceRegistrationListener);
        services.AddSingleton(o => o.GetRequiredService<RemoveChildMessageHandler>() as IEmbryxMessageHandler);
    }

    private static void RegisterCaches(this IServiceCollection services)
    {
        // Singleton caches keep their contents for the container's lifetime and are shared by
        // every consumer.
        services.AddSingleton<IControllerTemperatureDisplayUnitCache, ControllerTemperatureDisplayUnitCache>();
        services.AddSingleton<INameHierarchyCache, NameHierarchyCache>();
        services.AddSingleton<IDeviceIdCache, DeviceIdCache>();
    }

    private static void RegisterSagas(this IServiceCollection services)
    {
        // The saga orchestrator and both card listeners share one singleton, so card-removed and
        // card-added messages reach the same object that runs ReplaceT2000CardCommand.
        services.AddSingleton<T2000CardReplacementSagaOrchestrator>();
        services.AddSingleton(o => o.GetRequiredService<T2000CardReplacementSagaOrchestrator>() as ISagaOrchestrator<ReplaceT2000CardCommand>);
        services.AddSingleton(o => o.GetRequiredService<T2000CardReplacementSagaOrchestrator>() as IT2000RemoveCardMessageListener);
        services.AddSingleton(o => o.GetRequiredService<T2000CardReplacementSagaOrchestrator>() as IT2000AddCardMessageListener);
    }
}
