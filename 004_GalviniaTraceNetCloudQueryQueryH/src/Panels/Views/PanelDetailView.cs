/*
 * Result of the panel detail query: panel id, name, and circuit views keyed by circuit id.
 */
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Views;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Panels.Views;

public class PanelDetailView
{
    public Guid PanelId { get; set; }
    public string PanelName { get; set; }
    public Dictionary<Guid, CircuitDetailView> Circuits { get; set; } = new Dictionary<Guid, CircuitDetailView>();
}
