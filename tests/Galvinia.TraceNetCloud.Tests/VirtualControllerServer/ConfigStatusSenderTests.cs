using System.Reflection;
using Galvinia.Logging.IoC;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Dalrevik.Interfaces;
using Galvinia.TraceNetCloud.Tests.Shared;
using Galvinia.TraceNetCloud.VirtualControllerServer;
using Galvinia.Util.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Xunit;

namespace Galvinia.TraceNetCloud.Tests.VirtualControllerServer;

/// <summary>
/// The program's (internal) config-status hosted service, its two-minute interval shortened, with a
/// steam-trace query that fails because the database server cannot be reached.
/// </summary>
public class ConfigStatusSenderTests
{
    [Fact]
    public async Task A_cycle_whose_query_fails_still_starts_the_next_cycle()
    {
        var database = new UnreachableDatabase();
        var type = typeof(VirtualControllerUserProvider).Assembly
            .GetType("Galvinia.TraceNetCloud.VirtualControllerServer.Services.ConfigStatusSenderService")!;
        var services = new ServiceCollection();
        services.AddLogHelper();
        services.AddSingleton<IEmbryxMessageSubmitter>(new RecordingSubmitter());
        services.AddSingleton<ISiteIdProvider>(new TestSiteIdProvider());
        services.AddSingleton<IConnectionStringProvider>(database);
        services.AddSingleton(typeof(IHostedService), type);
        using var provider = services.BuildServiceProvider();
        var sender = provider.GetRequiredService<IHostedService>();
        ((System.Timers.Timer)type.GetField("_sendStatusMessageTimer", BindingFlags.NonPublic | BindingFlags.Instance)!
            .GetValue(sender)!).Interval = 10;

        await sender.StartAsync(CancellationToken.None);

        // The query of each cycle reads the connection string once.
        Assert.True(database.WaitForReads(2));
    }
}
