/*
 * Gateway ids play no part here: every external id maps to an empty string, the id set is empty,
 * and refreshing throws NotSupportedException.
 */
using Galvinia.TraceNetCloud.Dalrevik.Interfaces;

namespace Galvinia.TraceNetCloud.OpcServer.Services;

internal class GatewayIdProvider : IGatewayIdProvider
{
    public string GetGatewayId(string externalId)
    {
        return string.Empty;
    }

    public HashSet<string> GetGatewayIds()
    {
        return new  HashSet<string>();
    }

    public void SetRefreshGatewayId(string newGatewayId)
    {
        throw new NotSupportedException();
    }
}
