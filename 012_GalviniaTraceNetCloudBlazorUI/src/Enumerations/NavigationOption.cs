/*
 * Navigation targets and steps. None comes last, so an unset field reads as PanelOverviewList
 * (value 0), not None.
 */
namespace Galvinia.TraceNetCloud.BlazorUI.Enumerations;

public enum NavigationOption
{
    PanelOverviewList,
    PanelOverviewGui,
    CircuitOverview,
    CircuitDetails,
    Isometrics,
    History,
    Notes,
    Next,
    Previous,
    UpdateSettings,
    None
}
