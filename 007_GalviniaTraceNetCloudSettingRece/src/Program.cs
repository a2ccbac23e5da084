/*
 * Entry point for the setting receiver host. It decides between service mode and console mode,
 * registers the RabbitMQ receiver as a hosted service and wires every dependency layer into the
 * container. It then runs the host until shutdown. Startup directories are logged first. In
 * service mode the working directory moves to the executable's folder before the host starts.
 * Cancellation is logged as a shutdown banner, and any other exception is logged with the
 * directories. Main then returns normally in both cases.
 */
using System.Diagnostics;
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
using Galvinia.TraceNetCloud.Query.IoC;
using Galvinia.TraceNetCloud.SettingReceiver.IoC;
using Galvinia.Util.IoC;
using Galvinia.Util.RabbitMQ;

namespace Galvinia.TraceNetCloud.SettingReceiver
{
    internal class Program
    {
        /// <summary>
        /// Created directly rather than resolved from the container, so it can log before the host
        /// is built and after it stops.
        /// </summary>
        protected static ILogHelper _logger;

        private static async Task Main(string[] args)
        {
            // The process runs as a service unless a debugger is attached or "--console" is among
            // the arguments.
            bool isService = !(Debugger.IsAttached || args.Contains("--console"));

            _logger = new LogHelper();

            var builder = new HostBuilder()
                .ConfigureServices((_, services) =>
                    {
                        // The host starts this hosted service, which receives the messages that
                        // the processors handle.
                        services.AddHostedService<RabbitMqReceiverService>();

                        WireDependencyInjection(services);
                    }
                );

            // Both directories are captured before any change, so the error log below can report
            // the values seen at startup.
            var baseDir = AppDomain.CurrentDomain.BaseDirectory;
            var curDir = Directory.GetCurrentDirectory();
            _logger.Log("Base Directory: " + baseDir);
            _logger.Log("Current Directory: " + curDir);

            try
            {
                if (isService)
                {
                    // Makes relative paths resolve against the executable's folder instead of the
                    // directory the process was started from.
                    Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
                    _logger.Log("New Current Directory: " + Directory.GetCurrentDirectory());
                    await builder.RunAsServiceAsync();
                }
                else
                {
                    // Runs until the console host is told to stop, for example with Ctrl+C.
                    await builder.RunConsoleAsync();

                }

            }
            catch (OperationCanceledException)
            {
                // Cancellation during shutdown counts as a normal stop and is logged as a banner
                // with the local time, without an exception.
                _logger.LogError($"{Environment.NewLine}********************************{Environment.NewLine}*       Service shutdown       *{Environment.NewLine}*     {DateTimeOffset.Now:G}     *{Environment.NewLine}********************************{Environment.NewLine}{Environment.NewLine}", null);
            }
            catch (Exception e)
            {
                // The exception is logged but not rethrown. An async Task Main that completes
                // normally exits with code 0.
                _logger.LogError($"BaseDir: {baseDir} {Environment.NewLine}CurDir: {curDir}{Environment.NewLine} {e.ToString()} ", e);
            }
        }

        private static void WireDependencyInjection(IServiceCollection services)
        {
            // With Microsoft's container, a later registration of the same service type wins when
            // a single instance is resolved, so the order of these calls matters for overlapping
            // registrations.
            ConfigurationInitializer.AddConfiguration(services);
            services.AddSingleton<IUserProvider>(new EmbryxUserProvider());
            LoggingInitializer.AddLogHelper(services);
            CoreInitializer.AddCoreServices(services);
            UtilityInitializer.AddUtilityServices(services);
            EFRepositoryInitializer.AddEntityFrameworkRepositories(services);
            DomainServiceInitializer.AddDomainServices(services);
            CommandHandlerInitializer.AddCommandHandlers(services);
            QueryHandlerInitializer.AddQueryHandlers(services);
            SettingReceiverInitializer.AddMessageProcessors(services);
        }
    }
}
