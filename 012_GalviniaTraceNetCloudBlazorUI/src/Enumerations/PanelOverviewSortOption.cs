/*
 * Sort keys stored in IPanelCircuitsOptions.SortOption; All, being member zero, is the default
 * value.
 */
namespace Galvinia.TraceNetCloud.BlazorUI.Enumerations;

public enum PanelOverviewSortOption
{
    All,
    CircuitNumber,
    Name,
    Alarms,
    ProcessTag
}
