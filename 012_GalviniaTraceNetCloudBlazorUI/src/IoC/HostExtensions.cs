using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.Command.Interfaces;

namespace Galvinia.TraceNetCloud.BlazorUI.IoC;

public static class HostExtensions
{
    /// <summary>
    /// Startup code is delayed for some services for whatever reason, this method is used to guarantee the startup code
    /// is executed
    /// </summary>
    /// <param name="host"></param>
    public static void Warmup(this IHost host)
    {
        var logger = host.Services.GetRequiredService<ILogger<Program>>();

        // Logs the machine name so multi-host deployments can be told apart in the logs.
        logger.LogInformation($"Executing Main >>> Host running on {Environment.MachineName} ");

        // Resolving alone runs the constructors; the instances are discarded, but as singletons
        // they stay alive in the container.
        host.Services.GetRequiredService<IAddChildMessageHandler>();

	    // Resolving these at start runs their constructors, which would otherwise wait for the
	    // first request to use them.
	    host.Services.GetRequiredService<ICachePreloader>();
	    host.Services.GetRequiredService<IMessageObserverPreloader>();
    }
}
