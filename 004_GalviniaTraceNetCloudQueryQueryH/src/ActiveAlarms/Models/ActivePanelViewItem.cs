/*
 * Holds one panel row from the active-alarms procedure; it is set only through initializers.
 */
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.ActiveAlarms.Models;

public partial class ActivePanelViewItem
{
    public Guid PanelId { get; init; }

    public byte PanelIndex { get; init; }

    public string? Name { get; init; }
}
