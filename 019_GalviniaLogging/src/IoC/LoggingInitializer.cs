/*
 * Registers LogHelper as the single shared ILogHelper for the dependency injection container.
 */
using Microsoft.Extensions.DependencyInjection;
using Galvinia.Logging.Interface;

namespace Galvinia.Logging.IoC
{
    public static class LoggingInitializer
    {
        public static void AddLogHelper(this IServiceCollection services)
        {
            services.AddSingleton<ILogHelper, LogHelper>();
        }
    }
}
