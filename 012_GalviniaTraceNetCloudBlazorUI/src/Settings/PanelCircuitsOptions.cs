/*
 * Holds one user's panel circuit view state; sorting starts by alarms, ascending, with an empty
 * filter.
 */
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;

namespace Galvinia.TraceNetCloud.BlazorUI.Settings
{
    internal class PanelCircuitsOptions : IPanelCircuitsOptions
    {
        public string Filter { get; set; } = string.Empty;
        public PanelOverviewSortOption SortOption { get; set; } = PanelOverviewSortOption.Alarms;
        public bool Ascending { get; set; } = true;
    }
}
