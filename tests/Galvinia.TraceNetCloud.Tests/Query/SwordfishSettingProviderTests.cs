using System.Net;
using System.Net.Sockets;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.Dalrevik.Interfaces;
using Galvinia.TraceNetCloud.Tests.Shared;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Galvinia.TraceNetCloud.Tests.Query;

/// <summary>
/// The site-id provider every receiver resolves loads its ids only after the connection tester has
/// reached the database server of the settings' (encrypted) DefaultConnection; a local port that
/// accepts and drops the connection stands in for the server.
/// </summary>
public class SwordfishSettingProviderTests
{
    [Fact]
    public void The_site_id_refresh_tests_the_database_server_the_settings_name()
    {
        using var server = new TcpListener(IPAddress.Loopback, 0);
        server.Start();
        var reached = server.AcceptSocketAsync().ContinueWith(t => t.Result.Dispose());
        var provider = ReceiverServices.Create().BuildServiceProvider();
        provider.GetRequiredService<IGenesisServerSettingsProvider>().GetAppSettings().ConnectionStrings.DefaultConnection =
            $"Server=127.0.0.1,{((IPEndPoint)server.LocalEndpoint).Port};Database=GenesisServer;Pooling=false".Encrypt()!;

        provider.GetRequiredService<ISiteIdProvider>();

        Assert.True(reached.Wait(TimeSpan.FromSeconds(5)));
    }
}
