/*
 * Maps node ids to per-node display state for one user, and lets concurrent callers read and add
 * entries.
 */
using System.Collections.Concurrent;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;

namespace Galvinia.TraceNetCloud.BlazorUI.Settings
{
    internal class NetworkNodeOptions : INetworkNodeOptions
    {
        public ConcurrentDictionary<Guid, INetworkNodeState> NodeStatus { get; } = new ConcurrentDictionary<Guid, INetworkNodeState>();
    }
}
