/*
 * Drives an alarm-dashboard filter card whose location, panel and alarm-type lists, and state
 * flags, live in a FilterParameters tuple supplied by the parent. It first restores, from local
 * storage, which locations are collapsed and whether the alarm-type section is collapsed, then
 * builds a sorted location-to-panels tree from Panels. The checkbox handlers edit the parent's
 * lists in place. GlobalFilterClicked toggles a state flag and masks out its opposite. Every
 * change goes through UpdateFilterParameters, which sends the tuple back through OnFilterChanged
 * and re-renders.
 */
using Microsoft.AspNetCore.Components;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;
using Galvinia.TraceNetCloud.Query.QueryHandlers.ActiveAlarms.Models;
using Blazored.LocalStorage;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;
namespace Galvinia.TraceNetCloud.BlazorUI.Components.Shared
{
    public class AlarmsDashboardFilterCardBase : ComponentBase
    {
        /* FIELDS */

        // Protected is what injects are
        [Inject]
        protected IWebConsoleLogger WebConsoleLogger { get; set; } = default!;
        [Inject]
        protected ILocalStorageService LocalStorage { get; set; } = default!;

        /* HTML Parameters */
        [Parameter]
        public Dictionary<string, int> ActiveEntriesPerPanel { get; set; } = [];
        [Parameter]
        public List<ActiveAlarmViewItem> AlarmViewItems { get; set; } = [];
        [Parameter]
        public List<ActivePanelViewItem>? Panels { get; set; }
        [Parameter]
        public EventCallback<(
            DashboardStateFilters stateFilters, 
            List<string> locations, 
            List<string> panels,
            List<EmbryxAlarmType> alarmType
        )> OnFilterChanged { get; set; }
        [Parameter]
        public (
            DashboardStateFilters stateFilters, 
            List<string> locations, 
            List<string> panels, 
            List<EmbryxAlarmType> alarmType
        ) FilterParameters { get; set; } = default!;
        [Parameter]
        public DashboardTab Tab { get; set; } = default!;

        protected DashboardStateFilters StateFilters;

        /// <summary>
        /// Filled from the AlarmsDashboardTreeCache key in OnInitializedAsync.
        /// HandleLocationCollapseClick toggles entries here and saves the list back under the same
        /// key.
        /// </summary>
        protected List<string> CollapsedLocations { get; private set; } = new List<string>();
        protected bool CollapseAlarmTypes = false;

        /// <summary>
        /// Starts as an empty dictionary. CreateTree replaces it with one built from Panels.
        /// </summary>
        protected Dictionary<string, List<string>?> TreeHierarchy = [];

        /*
         * METHODS 
         */

        protected async override Task OnInitializedAsync()
        {
            // Set to collapsed locations -- from cache
            List<string>? collapsedLocations = await LocalStorage.GetItemAsync<List<string>?>("AlarmsDashboardTreeCache");
            // A missing stored list is replaced by an empty one, so HandleLocationCollapseClick
            // can always call Contains and Add.
            CollapsedLocations = collapsedLocations is not null
                ? collapsedLocations
                : [];

            bool? collapsedAlarmTypes = await LocalStorage.GetItemAsync<bool>("AlarmsDashboardCollapsedAlarmTypes");
            // The value is read as a plain bool, so a missing key produces that type's default
            // rather than null.
            CollapseAlarmTypes = collapsedAlarmTypes!.Value;

            CreateTree();
        }

        private void CreateTree()
        {
            if (TreeHierarchy is null)
            {
                return;
            } 

            // Sorts by location and then by panel before grouping, so each panel list comes out
            // alphabetical. Duplicate panel names are kept. If Panels is null, the
            // null-conditional makes TreeHierarchy null. Example: (B, P2), (A, P1), (B, P1) gives
            // A → [P1], B → [P1, P2].
            TreeHierarchy = Panels?.OrderBy(l => l.LocationName)
                            .ThenBy(p => p.PanelName)
                            .GroupBy(
                                locationName => locationName.LocationName, 
                                panelName => panelName.PanelName, 
                                (key, panels) => new
                                {
                                    LocationName = key, 
                                    PanelNames = panels.ToList()
                                })
                            .ToDictionary(k => k.LocationName, v => v.PanelNames);
        }

        protected override void OnParametersSet()
        {
            // Runs each time the parent sets parameters, so the parent's stateFilters overwrites
            // any local value. GlobalFilterClicked then toggles from this value.
            StateFilters = FilterParameters.stateFilters;
        }

        protected async Task LocationClicked(string location, object checkedValue)
        {
            if ((bool)checkedValue)
            {
                // The List members of the tuple are references, so Add and Remove change the
                // parent's list instances directly, before OnFilterChanged fires.
                if (!FilterParameters.locations.Contains(location))
                {
                    FilterParameters.locations.Add(location);
                }
            }
            else
            {
                if (FilterParameters.locations.Contains(location))
                {
                    FilterParameters.locations.Remove(location);
                }
            }

            await UpdateFilterParameters();
        }

        protected async Task AlarmTypeClicked(EmbryxAlarmType alarmType, object checkedValue)
        {
            if ((bool)checkedValue)
            {
                if (!FilterParameters.alarmType.Contains(alarmType))
                {
                    FilterParameters.alarmType.Add(alarmType);
                }
            }
            else
            {
                if (FilterParameters.alarmType.Contains(alarmType))
                {
                    FilterParameters.alarmType.Remove(alarmType);
                }
            }

            await UpdateFilterParameters();
        }

        protected async Task PanelClicked(string panel, object checkedValue)
        {
            try
            {
                if ((bool)checkedValue)
                {
                    if (!FilterParameters.panels.Contains(panel))
                    {
                        FilterParameters.panels.Add(panel);
                    }
                }
                else
                {
                    if (FilterParameters.panels.Contains(panel))
                    {
                        FilterParameters.panels.Remove(panel);
                    }
                }
                await UpdateFilterParameters();
            }
            catch (Exception ex)
            {
                await WebConsoleLogger.LogAsync(ex);
            }
        }

        protected async Task HandleLocationCollapseClick(string location)
        {
            if (!CollapsedLocations.Contains(location))
            {
                CollapsedLocations.Add(location);
            }
            else
            {
                CollapsedLocations.Remove(location);
            }

            await LocalStorage.SetItemAsync<List<string>>("AlarmsDashboardTreeCache",  CollapsedLocations);
        }

        protected async Task HandleAlarmTypeCollapseClick()
        {
            // Flip the value
            CollapseAlarmTypes = !CollapseAlarmTypes;
            // Uses the same key that OnInitializedAsync reads, so the alarm-type collapse state is
            // kept across reloads.
            await LocalStorage.SetItemAsync<bool?>("AlarmsDashboardCollapsedAlarmTypes", CollapseAlarmTypes);
        }

        /*
         * This method is responsible for taking the users input from the Global Filter Card and 
         * aggregating it with the users previously enabled filters.
         * 
         * At the end of this method, the OnFilterChanged event is invoked, which notifies the parent component
         * that the filter has changed. This is useful as it demonstrates the powerful concept of communication between
         * components in Blazor.
         */
        protected async Task GlobalFilterClicked(DashboardStateFilters toggledFilter)
        {
            // Check if this filter is in the enum
            if (Enum.IsDefined(toggledFilter))
            {
                // Toggle the specific filter
                StateFilters = StateFilters ^ toggledFilter;
            }

            // One-by-one DISABLE the inverse toggle as it's not possible to be both ack and unack.
            StateFilters = StateFilters & toggledFilter switch
            {
                // Implicitly by the virtue of being able to toggle, the significant flags must be in the inverted state leaving the parent
                DashboardStateFilters.Ack       => ~DashboardStateFilters.Unack,
                DashboardStateFilters.Unack     => ~DashboardStateFilters.Ack,
                DashboardStateFilters.LotoOn    => ~DashboardStateFilters.LotoOff,
                DashboardStateFilters.LotoOff   => ~DashboardStateFilters.LotoOn,
                DashboardStateFilters.ForcedOn  => ~DashboardStateFilters.NotForced,
                DashboardStateFilters.NotForced => ~DashboardStateFilters.ForcedOn,
                _ => DashboardStateFilters.None
            };

            // Update our FilterParameters object
            await UpdateFilterParameters();
        }

        /// <summary>
        /// GlobalFilterClicked gets here after toggling a state flag. It XORs the flag and then
        /// ANDs with the complement of its opposite. For example, StateFilters = Unack plus a click
        /// on Ack gives Ack|Unack, then Ack once ~Unack is applied. Any value outside the six
        /// listed arms is masked with DashboardStateFilters.None.
        /// </summary>
        private async Task UpdateFilterParameters()
        {
            // Only stateFilters is replaced. The three lists are the same instances the click
            // handlers have already modified.
            FilterParameters = (StateFilters, FilterParameters.locations, FilterParameters.panels, FilterParameters.alarmType);
            // The parent is notified before this component calls StateHasChanged, which is the
            // reverse of the order the handlers use in the other filter base.
            await OnFilterChanged.InvokeAsync(FilterParameters);
            StateHasChanged();
        }

    }
}
