using System.Collections.Generic;

namespace Galvinia.TraceNetCloud.Dalrevik.Interfaces;

/// <summary>
/// Lookup of known site identifiers, with a way to force a refresh.
/// </summary>
public interface ISiteIdProvider
{
    /// <summary>
    ///     Get the known site IDs <see cref="HashSet{T}"/>.
    /// </summary>
    HashSet<string> GetSiteIds();

    /// <summary>
    ///     Will run a forced refresh on the Site IDs.
    /// </summary>
    void ForcedRefreshSiteId();
}
