/*
 * Holds the network tree's top-level nodes; the list starts empty so callers can add nodes without
 * a null check.
 */
using Galvinia.TraceNetCloud.Query.QueryHandlers.Overview.Models;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Overview.Views
{
    public class NetworkManagementTreeView
    {
        public List<NetworkNodeData> NetworkManagementTreeViewNodes { get; set; } = new List<NetworkNodeData>();
    }    
}
