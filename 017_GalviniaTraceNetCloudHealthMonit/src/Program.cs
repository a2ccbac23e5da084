/*
 * Starts the health monitor host. It registers HealthMonitorProcessor as a hosted service with the
 * application's configuration, logging, command, query, domain and repository services, then runs
 * as a service or in the console. Service mode applies when no debugger is attached and --console
 * is not passed, and first moves the current directory to the executable's folder. Startup
 * failures are logged with both directory paths.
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
using Galvinia.TraceNetCloud.Core.Configuration.Settings;
using Galvinia.TraceNetCloud.Core.IoC;
using Galvinia.TraceNetCloud.Core.ServiceBase;
using Galvinia.TraceNetCloud.Data.EntityFramework.IoC;
using Galvinia.TraceNetCloud.Domain.IoC;
using Galvinia.TraceNetCloud.HealthMonitor.Ioc;
using Galvinia.TraceNetCloud.Query.IoC;
using Galvinia.Util.IoC;

namespace Galvinia.TraceNetCloud.HealthMonitor
{
    internal static class Program
    {
        private static ILogHelper _logger;
        private static async Task Main(string[] args)
        {
            var isService = (!Debugger.IsAttached && !args.Contains("--console"));
            _logger = new LogHelper();

            var builder = new HostBuilder()
                .ConfigureServices((hostContext, services) =>
                {
                    services.AddHostedService<HealthMonitorProcessor>();
                    WireDependencyInjection(services);
                });

            var baseDir = AppDomain.CurrentDomain.BaseDirectory;
            var curDir  = Directory.GetCurrentDirectory();
            _logger.Log($"Base Directory: {baseDir}");
            _logger.Log($"Current Directory: {curDir}");

            try
            {

                if ( isService )
                {
                    // Makes relative paths resolve against the executable's folder instead of the
                    // directory the process started in.
                    Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
                    _logger.Log($"New Current Directory: {Directory.GetCurrentDirectory()}");
                    await builder.RunAsServiceAsync();
                }
                else
                {
                    await builder.RunConsoleAsync();
                }
            }
            catch (Exception e)
            {
                _logger.LogError($"BaseDir: {baseDir} {Environment.NewLine}CurDir: {curDir}{Environment.NewLine} {e.ToString()} ", e);
            }

            // Waits for a line of standard input after the host stops or fails, before the process
            // exits.
            Console.ReadLine();
        }


        /// <summary>
        /// Only adds registrations. Nothing is resolved until the host is built, after this method
        /// and the hosted-service registration have both run.
        /// </summary>
        private static void WireDependencyInjection(IServiceCollection services)
        {
            services.AddConfiguration();
            services.AddUserProvider();

            //Healthmonitor
            services.AddHealthMonitorProcessors();

            ////Data Initialization
            services.AddLogHelper();
            services.AddCoreServices();
            services.AddUtilityServices();

            ////Domain Initialization
            services.AddCommandHandlers();
            services.AddDomainServices();

            ////Repositories
            services.AddEntityFrameworkRepositories();

            ////Domain Initialization
            services.AddDomainServices();
            services.AddCommandHandlers();
            services.AddQueryHandlers();
        }
    }
}
