/*
 * Drives the alarm dashboard's advanced filter. On initialisation it restores the collapsed
 * locations from browser local storage and builds a location-to-panels tree from PanelViewItems.
 * Ticking a location clears the panel selection and ticking a panel clears the location selection,
 * while the ack and unack flags exclude each other. After each click the four values are packed
 * into one tuple, the component re-renders, and the tuple is sent through OnFilterChanged.
 * Toggling a location's collapse state saves the list back under the same storage key.
 */
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.Query.QueryHandlers.ActiveAlarms.Models;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.Shared
{
    public class AlarmsAdvancedFilterBase : ComponentBase
    {
        #region Injection

        [Inject]
        protected IWebConsoleLogger WebConsoleLogger { get; set; }

        [Inject]
        protected ILocalStorageService LocalStorage { get; set; }

        #endregion Injection

        #region Parameters

        [Parameter]
        public List<ActiveAlarmViewItem> AlarmViewItems { get; set; }

        [Parameter]
        public List<ActivePanelViewItem> PanelViewItems { get; set; }

        [Parameter] 
        public Dictionary<string, int> ActiveEntriesPerPanel { get; set; } = new();

        /// <summary>
        /// The tuple is ordered ack, unack, location names, panel names, matching
        /// UpdateFilterParameters.
        /// </summary>
        [Parameter]
        public EventCallback<(bool, bool, List<string>, List<string>)> OnFilterChanged { get; set; }

        /// <summary>
        /// Replaced during initialisation by the stored list or an empty one, then changed in place
        /// by HandleCollapseClick.
        /// </summary>
        public List<string> CollapasedLocations { get; set; } = new();
        protected List<string> LocationFilterParameters { get; set; } = new();
        protected List<string> PanelFilterParameters { get; set; } = new();
        protected bool ack = false; 
        protected bool unack = false;
        public bool Collapsed { get; set; }

        #endregion   

        protected override async Task OnInitializedAsync()
        {
            var collapsedLocations =
                await LocalStorage.GetItemAsync<List<string>>("AlarmsDashboardTreeCache");

            // GetItemAsync returns null when nothing is stored under the key yet, so an empty list
            // is substituted to keep Contains and Add usable.
            CollapasedLocations = collapsedLocations;
            if (CollapasedLocations == null)
            {
                CollapasedLocations = new List<string>();
            }

            CreateTree();

        }


        /// <summary>
        /// Maps each location name to its panel names, in order of first appearance; only
        /// CreateTree fills it.
        /// </summary>
        public Dictionary<string, List<string>> TreeHierarchy = new();
            
        private (bool, bool, List<string>, List<string>) FilterParameters { get; set; }

        private void CreateTree()
        {
            foreach (ActivePanelViewItem panel in PanelViewItems)
            {
                // Adds each panel name once per location. For panels (A, P1), (A, P2), (A, P1),
                // (B, P3), the tree becomes A: P1, P2 and B: P3. The dictionary is never cleared,
                // so a second call would only add names not already present. PanelViewItems must
                // be set before initialisation runs.
                if (!TreeHierarchy.ContainsKey(panel.LocationName))
                {
                    TreeHierarchy.Add(panel.LocationName, new List<string>() { panel.PanelName });
                }
                else if (!TreeHierarchy[panel.LocationName].Contains(panel.PanelName))
                {
                    TreeHierarchy[panel.LocationName].Add(panel.PanelName);
                }
            }

        }

        /// <summary>
        ///     When the location filter checkbox is checked.
        /// </summary>
        /// <param name="location"></param>
        /// <param name="checkedValue"></param>
        public async void LocationClicked(String location, object checkedValue)
        {
            // Clearing the panel list first means that after a location click only location
            // filters can be active.
            PanelFilterParameters.Clear();
            // checkedValue must be a boxed bool. Unchecking a location that is not in the list
            // changes nothing.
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
            // The tuple holds references to these same lists, so later clicks that change the
            // lists are also visible through any earlier tuple a receiver kept.
            await OnFilterChanged.InvokeAsync(FilterParameters);
        }

        /// <summary>
        ///     When the panel filter checkbox is checked.
        /// </summary>
        /// <param name="panel"></param> 
        /// <param name="checkedValue"></param>
        public async void PanelClicked(String panel, object checkedValue)
        {
            LocationFilterParameters.Clear();
            // Exceptions from the cast, the list updates or the callback are logged through
            // WebConsoleLogger instead of escaping this async void method.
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
            catch (Exception e)
            {
                WebConsoleLogger.Log(e);
            }
           
        }


        protected void HandleCollapseClick(string location)
        {
            if (!CollapasedLocations.Contains(location))
            {
                CollapasedLocations.Add(location);
            }
            else
            {
                CollapasedLocations.Remove(location);
            }

            // The write is started but not awaited, so the method returns before storage is
            // updated and a failed write is not observed here.
            LocalStorage.SetItemAsync("AlarmsDashboardTreeCache", CollapasedLocations);
        }

        /// <summary>
        ///     When the ACK/UNACK checkbox is changed.
        /// </summary>
        /// <param name="buttonName"></param>
        /// <param name="checkedValue"></param>
        public async void GlobalFilterClicked(String buttonName, object checkedValue)
        {
            // At most one flag is ever set: the named flag takes the checkbox value and the other
            // is cleared. For buttonName "unack" checked true, ack becomes false and unack true;
            // any other name clears both.
            if (buttonName == "ack")
            {
                ack = (bool)checkedValue;
            }
            else
            {
                ack = false;
            }

            if (buttonName == "unack")
            {
                unack = (bool)checkedValue;
            }
            else
            {
                unack = false;
            }

            UpdateFilterParameters();
            await OnFilterChanged.InvokeAsync(FilterParameters);        
            }

            private void UpdateFilterParameters()
            {
                // StateHasChanged re-renders this component so its checkboxes reflect lists
                // cleared by a click of the opposite kind.
                FilterParameters = (ack, unack, LocationFilterParameters, PanelFilterParameters);
                StateHasChanged();
            }
    }
}
