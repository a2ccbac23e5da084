/*
 * Per-user panel circuit list state: sort key, text filter and ascending flag.
 */
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;

namespace Galvinia.TraceNetCloud.BlazorUI.Settings;

public interface IPanelCircuitsOptions
{
    PanelOverviewSortOption SortOption { get; set; }
    string Filter { get; set; }
    bool Ascending { get; set; }
}
