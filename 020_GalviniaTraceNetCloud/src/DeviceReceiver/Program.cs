/*
 * Starts the device receiver as a generic host that runs the RabbitMQ receiver as a hosted
 * service, with all application services registered through one DI method. It picks service or
 * console mode, logs the base and current directories, and in service mode switches the current
 * directory to the base directory before running. A cancelled run is logged as a shutdown banner;
 * any other exception is logged together with both directories.
 */
using System.Diagnostics;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Galvinia.Logging;
using Galvinia.Logging.IoC;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Command.IoC;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Core.IoC;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Core.ServiceBase;
using Galvinia.TraceNetCloud.Data.EntityFramework.IoC;
using Galvinia.TraceNetCloud.DeviceReceiver.IoC;
using Galvinia.TraceNetCloud.Domain.IoC;
using Galvinia.TraceNetCloud.Dalrevik;
using Galvinia.TraceNetCloud.Query.IoC;
using Galvinia.Util.IoC;
using Galvinia.Util.RabbitMQ;

namespace Galvinia.TraceNetCloud.DeviceReceiver
{
    internal class Program
    {
        protected static ILogHelper? _logger;
    
        static async Task Main(string[] args)
        {
            //Systemd will launch in the service's current directory, so we need to set it to the app's physical directory.
            bool IsService = !Debugger.IsAttached && !args.Contains("--console");

            // The logger is built directly, not through DI, because it is used outside the host,
            // including in the catch blocks and LogShutdown.
            _logger = new LogHelper();

            var builder = new HostBuilder()
                .ConfigureServices((hostContext, services) =>
                {
                    services.AddHostedService<RabbitMqReceiverService>();
                    WireDependencyInjection(services);
                });

            string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            string curDir = Directory.GetCurrentDirectory();

            _logger.Log($"Base Directory: {baseDir}");
            _logger.Log($"Current Directory: {curDir}");

            try
            {
                // IsService is true only when no debugger is attached and --console was not
                // passed.
                if (IsService)
                {
                    Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
                    _logger.Log($"New Current Directory: {Directory.GetCurrentDirectory()}");
                    await builder.RunAsServiceAsync();
                }
                else
                {
                    await builder.RunConsoleAsync();
                }
            }
            catch (OperationCanceledException)
            {
                LogShutdown();
            }
            catch (Exception e)
            {
                _logger.LogError($"BaseDir: {baseDir} {Environment.NewLine}CurDir: {curDir}{Environment.NewLine} {e} ", e);
            }
        }
    
        /// <summary>
        /// Registers configuration, a fixed embryx user provider as the singleton IUserProvider,
        /// logging, then the core, utility, repository, domain, command, query and message
        /// processor groups.
        /// </summary>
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

        
      private static void LogShutdown()
      {
        // The banner is written through LogError and stamped with the local time in general
        // date-time format.
        _logger.LogError($"{Environment.NewLine}********************************{Environment.NewLine}*       Service shutdown       *{Environment.NewLine}*     {DateTimeOffset.Now:G}     *{Environment.NewLine}********************************{Environment.NewLine}{Environment.NewLine}");
      }
  }
}
