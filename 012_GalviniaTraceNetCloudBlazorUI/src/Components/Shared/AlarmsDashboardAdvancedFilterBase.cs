/*
 * Builds an alarm-dashboard filter panel and reports the user's choices to the parent through
 * OnFilterChanged. On initialization it loads the list of collapsed locations from browser local
 * storage, then groups PanelViewItems into a location-to-panels tree. Location and panel
 * checkboxes each clear the other kind's selection. The ack and unack buttons keep at most one of
 * the two flags set. Each handler rebuilds FilterParameters through UpdateFilterParameters,
 * re-renders and invokes the callback with the resulting tuple.
 */
using Microsoft.AspNetCore.Components;
using Newtonsoft.Json;
using System;
using Galvinia.TraceNetCloud.Query.QueryHandlers.ActiveAlarms.Models;
using Blazored.LocalStorage;
using Newtonsoft.Json.Linq;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.Shared
{
    public class AlarmsDashboardAdvancedFilterBase : ComponentBase
    {
        /* FIELDS */

        // Injected Services List down here
        [Inject]
        protected IWebConsoleLogger WebConsoleLogger { get; set; }
        [Inject]
        protected ILocalStorageService LocalStorage { get; set; }

        /* HTML Parameters */
        [Parameter]
        public Dictionary<string, int> ActiveEntriesPerPanel { get; set; } = new Dictionary<string, int>();
        [Parameter]
        public List<ActiveAlarmViewItem> AlarmViewItems { get; set; }
        [Parameter]
        public List<ActivePanelViewItem> PanelViewItems { get; set; }
        [Parameter]
        public EventCallback<(bool ack, bool unack, List<string> locations, List<string> panel)> OnFilterChanged { get; set; }

        /// <summary>
        /// Loaded in OnInitializedAsync, where a missing stored value becomes an empty list.
        /// HandleCollapseClick toggles entries here and writes the whole list back.
        /// </summary>
        public List<string> CollapasedLocations { get; set; } = new List<string>();

        protected List<string> LocationFilterParameters { get; set; } = new List<string>();
        protected List<string> PanelFilterParameters { get; set; } = new List<string>();

        /// <summary>
        /// Maps each location name to its panel names without duplicates, in the order they first
        /// appear in PanelViewItems.
        /// </summary>
        public Dictionary<string, List<string>> TreeHierarchy = new Dictionary<string, List<string>>();

        protected bool ack = false;
        protected bool unack = false;

        public bool Collapsed { get; set; }
        public string ContainerClass = "container-collapsed";
        /// <summary>
        /// Holds one flag per entry in ShelfLabels (eight each), indexed by shelf number.
        /// </summary>
        public bool[] ExpandedShelf = new bool[8];
        public string[] ShelfLabels = new string[] { "Status", "Circuit", "Alarm Type", "Activated At", "Reading", "Set Point", "Location", "Panel" };

        /// <summary>
        /// The tuple holds the same list objects as LocationFilterParameters and
        /// PanelFilterParameters, not copies, so later Clear, Add or Remove calls on those lists
        /// show through it.
        /// </summary>
        private (bool ack, bool unack, List<string> locations, List<string> panels) FilterParameters { get; set; }

        /* 
         * Methods
         */
        public void ToggleContainer()
        {
            ContainerClass = ContainerClass == "container-collapsed"
                ? "container-expanded"
                : "container-collapsed";
        }

        /// <summary>
        /// Works as an accordion: at most one shelf is open. Clicking the open shelf closes every
        /// shelf, while clicking any other closes all and opens that one. shelfNumber must be 0 to
        /// 7.
        /// </summary>
        public void ToggleShelfItem(int shelfNumber)
        {
            if (ExpandedShelf[shelfNumber])
            {
                for (int i = 0; i < ExpandedShelf.Length; i++)
                {
                    ExpandedShelf[i] = false;
                }

                return;
            }

            for (int i = 0; i < ExpandedShelf.Length; i++)
            {
                ExpandedShelf[i] = false;
            }
            ExpandedShelf[shelfNumber] = true;
        }

        protected async override Task OnInitializedAsync()
        {
            // Uses the same key that HandleCollapseClick writes, so collapsed locations survive
            // page reloads.
            List<string> collapsedLocations = await LocalStorage.GetItemAsync<List<string>>("AlarmsDashboardTreeCache");
            CollapasedLocations = collapsedLocations;
            if (CollapasedLocations is null)
            {
                CollapasedLocations = new List<string>();
            }
            CreateTree();
        }

        private void CreateTree()
        {
            foreach (var panelViewItem in PanelViewItems)
            {
                if (!TreeHierarchy.ContainsKey(panelViewItem.LocationName))
                {
                    // For example, items (North, P1), (North, P2) and (North, P1) give North →
                    // [P1, P2], because the repeated P1 is skipped.
                    TreeHierarchy.Add(panelViewItem.LocationName, new() { panelViewItem.PanelName });
                }
                else if (!TreeHierarchy[panelViewItem.LocationName].Contains(panelViewItem.PanelName))
                {
                    TreeHierarchy[panelViewItem.LocationName].Add(panelViewItem.PanelName);
                }
            }
        }

        public async void LocationClicked(string location, object checkedValue)
        {
            // Location and panel filters exclude each other, so choosing a location drops any
            // panel selection.
            PanelFilterParameters.Clear();
            if ((bool)checkedValue)
            {
                if (!LocationFilterParameters.Contains(location))
                {
                    LocationFilterParameters.Add(location);
                }
            }
            else
            {
                if (LocationFilterParameters.Contains(location))
                {
                    LocationFilterParameters.Remove(location);
                }
            }

            UpdateFilterParameters();
            await OnFilterChanged.InvokeAsync(FilterParameters);
        }

        public async void PanelClicked(string panel, object checkedValue)
        {
            // Mirrors LocationClicked: choosing a panel drops any location selection.
            LocationFilterParameters.Clear();
            try
            {
                if ((bool)checkedValue)
                {
                    if (!PanelFilterParameters.Contains(panel))
                    {
                        PanelFilterParameters.Add(panel);
                    }
                }
                else
                {
                    if (PanelFilterParameters.Contains(panel))
                    {
                        PanelFilterParameters.Remove(panel);
                    }
                }
                UpdateFilterParameters();
                await OnFilterChanged.InvokeAsync(FilterParameters);
            }
            catch (Exception ex)
            {
                WebConsoleLogger.Log(ex);
            }
        }


        protected void HandleCollapseClick(string location)
        {
            // Handle saving it between sessions

            if (!CollapasedLocations.Contains(location))
            {
                CollapasedLocations.Add(location);
            }
            else
            {
                CollapasedLocations.Remove(location);
            }
            // Set in local storage
            LocalStorage.SetItemAsync<List<string>>("AlarmsDashboardTreeCache",  CollapasedLocations);
        }

        public async void GlobalFilterClicked(string buttonName, object checkedValue)
        {
            // Only the named button's flag takes checkedValue, and the other is forced to false.
            // For example, ack = true followed by ("unack", true) gives ack = false and unack =
            // true.
            ack = buttonName == "ack"
                ? (bool)checkedValue
                : false;
            unack = buttonName == "unack"
                ? (bool)checkedValue
                : false;

            UpdateFilterParameters();
            await OnFilterChanged.InvokeAsync(FilterParameters);
        }

        private void UpdateFilterParameters()
        {
            // StateHasChanged runs before the callback is awaited in each caller, so this
            // component re-renders before the parent reacts.
            FilterParameters = (ack, unack, LocationFilterParameters, PanelFilterParameters);
            StateHasChanged();
        }
    }
}
