/*
 * Reports one fixed site id, "GenesisServer", in a new set on each call; a forced refresh throws
 * NotSupportedException.
 */
using Galvinia.TraceNetCloud.Dalrevik.Interfaces;

namespace Galvinia.TraceNetCloud.OpcServer.Services;

internal class OpcMessagePrefixProvider : ISiteIdProvider
{
    public void ForcedRefreshSiteId()
    {
        throw new NotSupportedException();
    }

    public HashSet<string> GetSiteIds()
    {
        return new HashSet<string> { "GenesisServer" };
    }
}
