/*
 * Entry point that builds a generic host with the application's dependency registrations and two
 * hosted background services, then runs the host either as a service or as a console app. A
 * LogHelper is created directly so the start-up directories can be logged before the container
 * exists. An exception that escapes the host run is logged, and Main then returns normally.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Galvinia.Logging;
using Galvinia.Logging.Interface;
using Galvinia.Logging.IoC;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Core.IoC;
using Galvinia.TraceNetCloud.Core.ServiceBase;
using Galvinia.TraceNetCloud.Data.EntityFramework.IoC;
using Galvinia.TraceNetCloud.Query.IoC;
using Galvinia.TraceNetCloud.VirtualControllerServer.IoC;
using Galvinia.TraceNetCloud.VirtualControllerServer.Services;
using Galvinia.Util.IoC;
using Galvinia.Util.RabbitMQ;

namespace Galvinia.TraceNetCloud.VirtualControllerServer
{
    class Program
    {
        private static ILogHelper _logger;

        static async Task Main(string[] args)
        {
            // Service mode is chosen only when no debugger is attached and the --console argument
            // is absent; launching with --console, or under a debugger, runs as a console app.
            var runAsService = !System.Diagnostics.Debugger.IsAttached && !args.Contains("--console");
            _logger = new LogHelper();
            
            var hostBuilder = new HostBuilder()
                .ConfigureServices((hostContext, services) =>
                {
                    WireDependencyInjection(services);
                    // The generic host starts hosted services in registration order, so
                    // RabbitMqReceiverService starts before ConfigStatusSenderService.
                    services.AddHostedService<RabbitMqReceiverService>();
                    services.AddHostedService<ConfigStatusSenderService>();
                });

            var baseDir = AppDomain.CurrentDomain.BaseDirectory;
            var curDir = Directory.GetCurrentDirectory();

            _logger.Log("Base Directory: " + baseDir);
            _logger.Log("Current Directory: " + curDir);

            try
            {
                if (runAsService)
                {
                    // Switches the working directory to the executable's folder before running, so
                    // relative paths resolve there and not in the directory the process was
                    // launched from.
                    Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
                    _logger.Log("New Current Directory: " + Directory.GetCurrentDirectory());
                    await hostBuilder.RunAsServiceAsync();
                }
                else
                {
                    await hostBuilder.RunConsoleAsync();
                }
            } 
            catch (Exception e)
            {
                // Both directories are logged with the exception to help diagnose start-up path
                // problems.
                _logger.LogError($"BaseDir: {baseDir} {Environment.NewLine}CurDir: {curDir}{Environment.NewLine} {e.ToString()} ", e);
            }
        }

        private static void WireDependencyInjection(IServiceCollection services)
        {
            services.AddConfiguration();
            // A single shared VirtualControllerUserProvider instance serves every IUserProvider
            // request.
            services.AddSingleton<IUserProvider>(new VirtualControllerUserProvider());
            services.AddQueryHandlers();

            services.AddLogHelper();
            services.AddCoreServices();
            services.AddUtilityServices();
            services.AddEntityFrameworkRepositories();

            services.AddCaches();
            services.AddMessageProcessors();
        }
    }
}
