/*
 * Entry point of the OPC server process. It builds a generic host whose container gets
 * configuration, logging, core and utility services, EF repositories, the message processors and a
 * RabbitMqReceiverService hosted service. The host then runs either as a service or in the
 * console. OpcUserProvider supplies a fixed user name and rejects any change to it.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Galvinia.TraceNetCloud.Core;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Core.IoC;
using Galvinia.TraceNetCloud.Core.ServiceBase;
using Galvinia.TraceNetCloud.OpcServer.Data.EF.IoC;
using Galvinia.TraceNetCloud.OpcServer.IoC;
using Galvinia.Logging;
using Galvinia.Logging.Interface;
using Galvinia.Logging.IoC;
using Galvinia.Util.IoC;
using Galvinia.Util.RabbitMQ;

namespace Galvinia.TraceNetCloud.OpcServer;

public class OpcUserProvider : IUserProvider
{
    public string GetUserName() => "GenesisOpcServer";

    /// <summary>
    /// Throws for every value, so the user name stays fixed.
    /// </summary>
    public void SetUserName(string username) =>
        throw new InvalidOperationException($"This user name is ReadOnly");
}

internal class Program
{
    protected static ILogHelper _logger;

    private static async Task Main(string[] args)
    {
        // Example: starting with no debugger and no "--console" argument gives true. Attaching a
        // debugger or passing "--console" makes it false and runs the host in the console.
        bool runAsService = !System.Diagnostics.Debugger.IsAttached && !args.Contains("--console");
        _logger = new LogHelper();

        var builder = new HostBuilder()
            .ConfigureServices((
                hostContext,
                services) =>
            {
                WireDependencyInjection(services);
                services.AddHostedService<RabbitMqReceiverService>();
            });

        var curBaseDir = AppDomain.CurrentDomain.BaseDirectory;
        var curDir = Directory.GetCurrentDirectory();

        _logger.Log($"Base Directory: {curBaseDir}");
        _logger.Log($"Current Directory: {curDir}");

        try
        {
            if (runAsService)
            {
                // Makes relative paths resolve against the executable's folder instead of the
                // directory the service was launched from.
                Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
                _logger.Log($"New Current Directory: {Directory.GetCurrentDirectory()}");

                await builder.RunAsServiceAsync();
            }
            else
            {
                await builder.RunConsoleAsync();
            }
        }
        catch (Exception ex)
        {
            // Failures from the host are logged together with both directories and are not
            // rethrown, so Main completes normally.
            _logger.LogError($"BaseDir: {curBaseDir} {Environment.NewLine}CurDir: {curDir}{Environment.NewLine} {ex.ToString()} ", ex);
        }
    }

    private static void WireDependencyInjection(IServiceCollection services)
    {
        services.AddConfiguration();
        services.AddSingleton<IUserProvider>(new OpcUserProvider());

        services.AddLogHelper();
        services.AddCoreServices();
        services.AddUtilityServices();

        services.AddOpcEfRepositories();

        services.AddMessageProcessors();
    }
}
