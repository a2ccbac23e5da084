/*
 * Hosts the alarm receiver. It builds a generic host whose services come from the shared
 * dependency registrations plus the RabbitMQ receiver as a hosted service. The host runs as a
 * service unless a debugger is attached or "--console" is passed. Cancellation at shutdown is
 * logged as a shutdown banner, and any other exception is logged with both directories.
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
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Core.IoC;
using Galvinia.TraceNetCloud.Core.ServiceBase;
using Galvinia.TraceNetCloud.Data.EntityFramework.IoC;
using Galvinia.TraceNetCloud.Domain.IoC;
using Galvinia.TraceNetCloud.Dalrevik;
using Galvinia.TraceNetCloud.AlarmReceiver.IoC;
using Galvinia.TraceNetCloud.Query.IoC;
using Galvinia.Util.IoC;
using Galvinia.Util.RabbitMQ;

namespace Galvinia.TraceNetCloud.AlarmReceiver
{
    internal class Program
    {
        // use protected members so no being looked at as unused fields
        protected static ILogHelper _logger;

        private static async Task Main(string[] args)
        {

            // Example: launched with "--console", or under a debugger, this is false and the host
            // runs in the console.
            var runAsService = !Debugger.IsAttached && !args.Contains("--console");

            // Created before the host exists, so this logger is not the one registered by
            // AddLogHelper.
            _logger = new LogHelper();

            var hostBuilder = new HostBuilder()
               .ConfigureServices((hostContext, services) =>
               {
                   WireDependencyInjection(services);
                   services.AddHostedService<RabbitMqReceiverService>();
               });

            var baseDir = AppDomain.CurrentDomain.BaseDirectory;
            var curDir = Directory.GetCurrentDirectory();
            _logger.Log($"Base Directory: {baseDir}");
            _logger.Log($"Current Directory: {curDir}");
            try
            {
                if (runAsService)
                {
                    // Only in service mode, relative paths used after this point resolve against
                    // the application's base directory.
                    Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
                    _logger.Log($"New Current Directory: {Directory.GetCurrentDirectory()}");
                    await hostBuilder.RunAsServiceAsync();
                }
                else
                {
                    await hostBuilder.RunConsoleAsync();
                }
            }
            catch (OperationCanceledException)
            {
                // Logged through LogError, so a normal shutdown appears at error level with the
                // local time.
                _logger.LogError($"{Environment.NewLine}********************************{Environment.NewLine}" +
                                      $"*       Service shutdown       *{Environment.NewLine}" +
                                      $"*     {DateTimeOffset.Now:G}     *{Environment.NewLine}" +
                                      $"********************************{Environment.NewLine}" +
                                      $"{Environment.NewLine}"
                );
            }
            catch (Exception ex)
            {
                // Both directories are logged because startup failures can depend on which
                // directory relative paths resolved against.
                _logger.LogError($"BaseDir: {baseDir} {Environment.NewLine}CurDir: {curDir}{Environment.NewLine} {ex.ToString()} ", ex);
            }
        }

        private static void WireDependencyInjection(IServiceCollection services)
        {
            services.AddConfiguration();
            // A single instance is registered, so every resolution of IUserProvider shares it.
            services.AddSingleton<IUserProvider>(new EmbryxUserProvider());
            services.AddLogHelper();
            services.AddCoreServices();
            services.AddUtilityServices();
            services.AddEntityFrameworkRepositories();
            services.AddDomainServices();
            services.AddCommandHandlers();
            services.AddQueryHandlers();

            // With Microsoft dependency injection, when a service type is registered more than
            // once, resolving a single instance returns the last registration. A change to this
            // order can therefore change which implementation is used.
            services.AddCaches();
            services.AddMessageProcessors();
        }
    }
}
