/*
 * Entry point for the reading receiver. It builds a generic host that runs the RabbitMQ receiver
 * as a hosted service and wires every dependency registration. It then runs either as a service or
 * as a console app. A cancellation ends with a shutdown banner in the log, and any other exception
 * is logged with both directories.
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
using Galvinia.TraceNetCloud.Core;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Core.IoC;
using Galvinia.TraceNetCloud.Core.ServiceBase;
using Galvinia.TraceNetCloud.Data.EntityFramework.IoC;
using Galvinia.TraceNetCloud.Domain.IoC;
using Galvinia.TraceNetCloud.Dalrevik;
using Galvinia.TraceNetCloud.Query.IoC;
using Galvinia.TraceNetCloud.ReadingReceiver.IoC;
using Galvinia.Util.IoC;
using Galvinia.Util.RabbitMQ;

namespace Galvinia.TraceNetCloud.ReadingReceiver;

internal class Program
{
    protected static ILogHelper _logger = default!;

    private static async Task Main(string[] args)
    {
        // Runs as a service unless a debugger is attached or "--console" is passed, so debugging
        // from an IDE always gives console mode.
        var isService = !(Debugger.IsAttached || args.Contains("--console"));

        // Created directly rather than through the container, so startup and failures can be
        // logged before the host exists.
        _logger = new LogHelper();

        var builder = new HostBuilder()
           .ConfigureServices((hostContext, services) =>
            {
                services.AddHostedService<RabbitMqReceiverService>();
                WireDependencyInjection(services);
            });

        var baseDir = AppDomain.CurrentDomain.BaseDirectory; // Get folder where executable is
        var curDir = Directory.GetCurrentDirectory();

        _logger.Log($"Base Directory: {baseDir}");
        _logger.Log($"Current Directory: {curDir}");

        try
        {
            if (isService)
            {
                // A service can start in a working directory other than the executable's folder,
                // so this is switched first and relative file paths resolve next to the
                // executable.
                Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);

                _logger.Log($"New Current Directory: {Directory.GetCurrentDirectory()}");

                await builder.RunAsServiceAsync();
            }
            else
                await builder.RunConsoleAsync();
        }
        catch (OperationCanceledException)
        {
            _logger.LogError($"{Environment.NewLine}********************************" +
                             $"{Environment.NewLine}*       Service shutdown       *" +
                             $"{Environment.NewLine}*     {DateTimeOffset.Now:G}     *" +
                             $"{Environment.NewLine}********************************{Environment.NewLine}{Environment.NewLine}");
        }
        catch (Exception ex)
        {
            _logger.LogError($"BaseDir: {baseDir} {Environment.NewLine}CurDir: {curDir}" +
                             $"{Environment.NewLine} {ex.ToString()} ", ex);
        }
    }

    /// <summary>
    /// The registration groups are added in this order. When a single instance of a service type is
    /// resolved, the last registration of that type wins, so moving groups can change which
    /// implementation is used.
    /// </summary>
    private static void WireDependencyInjection(IServiceCollection services)
    {
        services.AddConfiguration();

        // One pre-built instance is shared by every consumer.
        services.AddSingleton<IUserProvider>(new EmbryxUserProvider());

        // Logging (needed for any logging within the other services)
        services.AddLogHelper();

        // TraceNet Cloud Services

        services.AddCoreServices();
        services.AddUtilityServices();
        services.AddEntityFrameworkRepositories();
        services.AddDomainServices();
        services.AddCommandHandlers();
        services.AddQueryHandlers();
        services.AddMessageProcessors();
    }
}
