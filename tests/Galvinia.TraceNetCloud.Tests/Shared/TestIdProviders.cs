using Galvinia.TraceNetCloud.Dalrevik.Interfaces;

namespace Galvinia.TraceNetCloud.Tests.Shared;

/// <summary>
/// One fixed site id in place of the ones read from SQL Server.
/// </summary>
public sealed class TestSiteIdProvider(string siteId = "testsite") : ISiteIdProvider
{
    public HashSet<string> GetSiteIds() => new() { siteId };

    public void ForcedRefreshSiteId() { }
}

/// <summary>
/// One fixed gateway id, for every device, in place of the ones read from SQL Server.
/// </summary>
public sealed class TestGatewayIdProvider(string gatewayId = "testgateway") : IGatewayIdProvider
{
    public HashSet<string> GetGatewayIds() => new() { gatewayId };

    public string GetGatewayId(string externalId) => gatewayId;

    public void SetRefreshGatewayId(string newGatewayId) { }
}
