using Microsoft.Extensions.Hosting;

namespace Galvinia.TraceNetCloud.Core.ServiceBase;

public static class HostBuilderExtensions
{
    /// <summary>
    /// Runs the host with the Windows service lifetime; outside the service control manager the
    /// host runs with the console lifetime.
    /// </summary>
    public static Task RunAsServiceAsync(this IHostBuilder hostBuilder, CancellationToken cancellationToken = default)
    {
        return hostBuilder.UseWindowsService().Build().RunAsync(cancellationToken);
    }
}
