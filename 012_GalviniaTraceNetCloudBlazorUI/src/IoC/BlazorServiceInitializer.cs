/*
 * Registers the Blazor UI's services in the dependency injection container, in groups that
 * AddBlazorServices calls in turn. Managers, settings providers, event hubs, caching invokers and
 * message observers are singletons shared by the whole app, while the command and query invokers
 * and the data services are scoped. Message observers are found by a Scrutor scan instead of being
 * listed, and Warmup in HostExtensions resolves the two preloaders.
 */
using Blazored.LocalStorage;
using Scrutor;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.Messaging;
using Galvinia.TraceNetCloud.BlazorUI.Services;
using Galvinia.TraceNetCloud.BlazorUI.Services.Caches;
using Galvinia.TraceNetCloud.BlazorUI.Services.Global;
using Galvinia.TraceNetCloud.BlazorUI.Services.Invokers;
using Galvinia.TraceNetCloud.BlazorUI.Services.MessageObservers;
using Galvinia.TraceNetCloud.BlazorUI.Services.StateServices;
using Galvinia.TraceNetCloud.BlazorUI.Settings;
using Galvinia.TraceNetCloud.Core.Configuration;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.Util.Interfaces;
using Galvinia.Util.Interfaces.Processors;
using Galvinia.Util.RabbitMQ;


namespace Galvinia.TraceNetCloud.BlazorUI.IoC
{
    public static class BlazorServiceInitializer
    {
        public static void AddBlazorServices(this IServiceCollection services)
        {
            AddManagers(services);
            AddHandlers(services);
            AddDataServices(services);
            AddUtilities(services);
            AddEventHubs(services);
            AddQueryCaching(services);
        }

	    private static void AddManagers(this IServiceCollection services)
	    {
		    // Each of these singleton instances is shared by every scope for the app's lifetime.
		    services.AddSingleton<IOpenJoiningModeManager, OpenJoiningModeManager>();
		    services.AddSingleton<IPendingSettingManager, PendingSettingManager>();
		    services.AddSingleton<IFocusModeManager, FocusModeManager>();
		    // Scoped, unlike the managers above: a singleton taking this in its constructor would
		    // keep one scope's instance, which the container's scope validation rejects.
		    services.AddScoped<ITraceNetSyncUploadService, TraceNetSyncUploadService>();
	    }

	    private static void AddHandlers(this IServiceCollection services)
        {
            // Open generic registrations cover every closed type, e.g. IQueryHandlerInvoker<A, B>
            // resolves to QueryHandlerInvoker<A, B>, with a new instance per scope.
            services.AddScoped(typeof(ICommandHandlerInvoker<>), typeof(CommandHandlerInvoker<>));
            services.AddScoped(typeof(IQueryHandlerInvoker<,>), typeof(QueryHandlerInvoker<,>));
        }

        private static void AddDataServices(this IServiceCollection services)
        {
            services.AddScoped<ISettingsService, SettingsService>();
            services.AddScoped<IReadingsService, ReadingsService>();
            services.AddScoped<IAlarmsService, AlarmsService>();
            services.AddScoped<IAlarmManagementService, AlarmManagementService> ();
            services.AddScoped<IAlarmsDashboardService, AlarmsDashboardService>();
            services.AddScoped<IHealthMonitorService, HealthMonitorService>();
            services.AddScoped<IIsometricService, IsometricService>();
            services.AddScoped<IAlarmActionService, AlarmActionService>();
            services.AddScoped<INoteService, NoteService>();
            services.AddScoped<IAppMessageService, AppMessageService>();
            // The detail interfaces are served by state-service classes, and consumers in the same
            // scope share one instance.
            services.AddScoped<IPanelDetailService, PanelDetailStateService>();
            services.AddScoped<ICircuitDetailService, CircuitDetailStateService>();
            services.AddScoped<ICircuitHistoryService, CircuitHistoryStateService>();
            // These three are registered only as their concrete classes, so they must be injected
            // by class type rather than by an interface.
            services.AddScoped<MessageCenterDataService>();
            services.AddScoped<NetworkManagementService>();
            services.AddScoped<DeleteDeviceService> ();
        }

        private static void AddUtilities(this IServiceCollection services)
        {
            services.AddBlazoredLocalStorage();
            services.AddSingleton<IGenesisServerSettingsProvider, GenesisServerSettingsProvider>();
            // With two registrations, resolving a single IApplicationSettingsProvider returns the
            // later one.
            services.AddSingleton<IApplicationSettingsProvider, ApplicationSettingsProvider>();
			// Second registration for the same interface (BlazorUISettingsProvider is
			// ApplicationSettingsProvider): resolving IEnumerable of it yields both.
			services.AddSingleton<IApplicationSettingsProvider, ApplicationSettingsProvider>();
            services.AddSingleton<IVersionNumberProvider, VersionNumberProvider>();
            services.AddScoped<IWebConsoleLogger, WebConsoleLogger>();
            services.AddScoped<IUserOptionsProvider, UserOptionsProvider>();
        }

        /// <summary>
        /// The receiver is registered once as a singleton and the hosted service is built from that
        /// same registration, so the background service and any class injecting
        /// RabbitMqReceiverService share one instance;
        /// AddHostedService&lt;RabbitMqReceiverService&gt;() would create a second.
        /// </summary>
        private static void AddMessagingSupport(this IServiceCollection services)
        {
            services.AddSingleton<IMessageConverter, DomainEventMessageConverter>();
            services.AddSingleton<RabbitMqReceiverService>();
            services.AddScoped<IGalviniaMessageProcessor, GalviniaMessageProcessor>();

            // Register the singleton instance as a hosted service
            services.AddHostedService(sp => sp.GetRequiredService<RabbitMqReceiverService>());
        }

        private static void AddEventHubs(this IServiceCollection services)
        {
            // As singletons, every scope resolves the same hub instance.
            services.AddSingleton<EventHub>();
            services.AddSingleton<OpenJoiningModeUpdatedEventHub>();
            services.AddSingleton<SettingEventHub>();
            services.AddSingleton<AlarmEventHub>();
            services.AddSingleton<ReadingEventHub>();
            services.AddSingleton<AppMessageEventHub>();
            services.AddSingleton<BridgeCreatedEventHub>();
            services.AddSingleton<DeviceRegistrationChangedEventHub>();
            services.AddSingleton<FirmwareUpdateProgressChangedEventHub>();
            services.AddSingleton<PanelChangedEventHub>();
            services.AddSingleton<ControllerChangedEventHub>();
            services.AddSingleton<ExceptionHandlerEventHub>();
            services.AddSingleton<HealthStatEventHub>();
        }
	    private static void AddQueryCaching(this IServiceCollection services)
	    {
		    // One instance per closed generic type lives for the app's lifetime and is shared by
		    // every scope, so these invokers must not depend on scoped services.
		    services.AddSingleton(typeof(IPersistentCachingQueryHandlerInvoker<,>), typeof(PersistentCachingQueryHandlerInvoker<,>));
		    services.AddSingleton(typeof(ITransientCachingQueryHandlerInvoker<,>), typeof(TransientCachingQueryHandlerInvoker<,>));
		    services.AddSingleton<ICachePreloader, CachePreloader>();

		    // Finds classes in this assembly whose name ends in "MessageObserver" and maps each to
		    // the interface named after it, e.g. FooMessageObserver to IFooMessageObserver, as a
		    // singleton; renaming either side drops the registration without an error.
		    services.Scan(scan => scan
			    .FromAssemblies(System.Reflection.Assembly.GetExecutingAssembly())
			    .AddClasses(classes => classes.Where(o => o.Name.EndsWith("MessageObserver")))
			    .AsMatchingInterface() 
			    .WithSingletonLifetime());

		    // Warmup in HostExtensions resolves this and ICachePreloader, so both are constructed
		    // then rather than on first use.
		    services.AddSingleton<IMessageObserverPreloader, MessageObserverPreloader>();
	    }
    }
}
