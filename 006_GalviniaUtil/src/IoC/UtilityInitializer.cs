/*
 * Registers the utility services in the dependency container. Message submitter, status helper,
 * pre-start operation and pre-processors share one instance each, while the config extractor gets
 * one per scope.
 */
using Microsoft.Extensions.DependencyInjection;
using Galvinia.Util.Helpers;
using Galvinia.Util.Interfaces;
using Galvinia.Util.Interfaces.Processors;
using Galvinia.Util.RabbitMQ;
using Galvinia.Util.Services;
using Galvinia.Util.TraceNetSyncConfig;

namespace Galvinia.Util.IoC;
public static class UtilityInitializer
{
    public static void AddUtilityServices(this IServiceCollection services)
    {
        services.AddSingleton<IEmbryxMessageSubmitter, EmbryxMessageSubmitter>();
        services.AddSingleton<IStatusMessageHelper, StatusMessageHelper>();
        services.AddScoped<ITraceNetSyncConfigFileExtractorService, TraceNetSyncConfigFileExtractorService>();
        // AddSingleton adds a registration rather than replacing one. Further IPreStartOperation
        // registrations are all resolved alongside this one when an IEnumerable is injected.
        services.AddSingleton<IPreStartOperation, DefaultPreStartOperation>();
        services.AddSingleton<IInboundMessagePreProcessor, InboundMessagePreProcessor>();
        services.AddSingleton<IOutboundMessagePreProcessor, OutboundMessagePreProcessor>();
    }
}
