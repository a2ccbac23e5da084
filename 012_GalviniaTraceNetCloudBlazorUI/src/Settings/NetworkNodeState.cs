/*
 * Per-node display state recording whether the node shows collapsed.
 */
namespace Galvinia.TraceNetCloud.BlazorUI.Settings
{
    internal class NetworkNodeState : INetworkNodeState
    {
        public bool IsCollapsed { get; set; }
    }
}
