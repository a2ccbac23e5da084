using System.Collections.Generic;

namespace Galvinia.TraceNetCloud.Dalrevik.Interfaces;

/// <summary>
/// Lookup of known gateway identifiers; GetGatewayId maps an external device id to its gateway id.
/// </summary>
public interface IGatewayIdProvider
{
    /// <summary>
    ///     Get the known gateway IDs <see cref="HashSet{T}"/>.
    /// </summary>
    HashSet<string> GetGatewayIds();
    
    /// <summary>
    ///     Check if has a gateway id associated with external device id.
    /// </summary>
    string GetGatewayId(string externalId);

    /// <summary>
    ///     Set to refresh the values of gateway ids keyset.
    /// </summary>
    void SetRefreshGatewayId(string newGatewayId);
}
