/*
 * Starts the message receiver host. It chooses between running as a service or as a console app,
 * registers the RabbitMQ receiver as a hosted service along with all application dependencies, and
 * runs until shutdown. The clock sync service and the device communication monitor are resolved
 * while services are configured, so their constructors run, and their timers start, before the
 * host begins. Shutdown and startup failures are logged instead of rethrown.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Galvinia.Logging;
using Galvinia.Logging.Interface;
using Galvinia.Logging.IoC;
using Galvinia.TraceNetCloud.Command.IoC;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Core.IoC;
using Galvinia.TraceNetCloud.Core.ServiceBase;
using Galvinia.TraceNetCloud.Data.EntityFramework.IoC;
using Galvinia.TraceNetCloud.Domain.IoC;
using Galvinia.TraceNetCloud.Dalrevik;
using Galvinia.TraceNetCloud.MessageReceiver.IoC;
using Galvinia.TraceNetCloud.MessageReceiver.Services.Definitions;
using Galvinia.TraceNetCloud.Query.IoC;
using Galvinia.Util.IoC;
using Galvinia.Util.RabbitMQ;

namespace Galvinia.TraceNetCloud.MessageReceiver
{
    class Program
    {
        protected static ILogHelper _logger = null;

        private static async Task Main(string[] args) 
        {
            // The app runs as a service unless a debugger is attached or the --console argument is
            // passed; either of those makes it run in the console.
            bool isService = !(Debugger.IsAttached || args.Contains("--console"));

            _logger = new LogHelper();

            IHostBuilder builder = new HostBuilder()
                .ConfigureServices((hostContext, services) =>
                {
                    services.AddHostedService<RabbitMqReceiverService>();

                    WireDependencyInjection(services);
                    // Resolving from a separately built provider forces the constructor to run
                    // now. The resolved instance is not kept here, but the timer it starts is
                    // static and keeps firing.
                    services.BuildServiceProvider().GetRequiredService<IClockSyncService>();
                    services.BuildServiceProvider().GetRequiredService<INetworkDeviceCommunicationMonitor>();
                });

            var baseDir = AppDomain.CurrentDomain.BaseDirectory;
            var curDir = Directory.GetCurrentDirectory();
            _logger.Log("Base Directory: " + baseDir);
            _logger.Log("Current Directory: " + curDir);

            try
            {
                if (isService)
                {
                    // When running as a service, the working directory is set to the application's
                    // base directory so relative paths resolve there; console runs keep the
                    // caller's directory.
                    Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
                    _logger.Log("New Current Directory: " + Directory.GetCurrentDirectory());
                    await builder.RunAsServiceAsync();
                }
                else
                {
                    await builder.RunConsoleAsync();
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation at shutdown is written to the error log as a banner showing the
                // local time.
                _logger.LogError($"{Environment.NewLine}********************************{Environment.NewLine}*       Service shutdown       *{Environment.NewLine}*     {DateTimeOffset.Now:G}     *{Environment.NewLine}********************************{Environment.NewLine}{Environment.NewLine}", null);
            }
            catch (Exception ex)
            {
                _logger.LogError($"BaseDir: {baseDir} {Environment.NewLine}CurDir: {curDir}{Environment.NewLine} {ex.ToString()} ", ex);
            }
        }

        private static void WireDependencyInjection(IServiceCollection services)
        {
            services.AddConfiguration();
            services.AddSingleton<IUserProvider>(new EmbryxUserProvider());
            services.AddLogHelper();
            services.AddCoreServices();
            services.AddUtilityServices();
            services.AddEntityFrameworkRepositories();
            services.AddDomainServices();
            services.AddCommandHandlers();
            services.AddQueryHandlers();
            services.AddMessageProcessors();
        }
    }
}
