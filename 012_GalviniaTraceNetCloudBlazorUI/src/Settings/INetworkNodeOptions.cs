/*
 * Per-user tree state: a concurrent map from each node's Guid to its collapsed flag.
 */
using System.Collections.Concurrent;

namespace Galvinia.TraceNetCloud.BlazorUI.Settings;

public interface INetworkNodeOptions
{
    ConcurrentDictionary<Guid, INetworkNodeState> NodeStatus { get; }
}

public interface INetworkNodeState
{
    bool IsCollapsed { get; set; }
}
