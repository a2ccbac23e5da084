/*
 * Drives an alarm overview page for one site, keeping the user's location, filter, list type, sort
 * option and selected panel in a per-user options object instead of in component fields. On start
 * it loads the site status, builds either a panel list or a list of circuits grouped by process
 * tag, restores the previous selection, and then subscribes to the alarm service's events so the
 * view is rebuilt or re-rendered when data changes. Any change to the list type, sort option or
 * filter rebuilds the lists through UpdatePanelList, which then calls SortPanelList. Alarm states
 * for the site and for the selected item are derived from the alarm counts. Dispose removes every
 * event handler that initialisation added.
 */
using MatBlazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.JSInterop;
using Galvinia.TraceNetCloud.BlazorUI.Helper;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.Models;
using Galvinia.TraceNetCloud.BlazorUI.Settings;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Overview.Views;

namespace Galvinia.TraceNetCloud.BlazorUI.Pages
{
    /// <summary>
    /// Binds the page's state to IUserOptionsProvider, so whatever the user last chose is restored
    /// when the component is created again.
    /// </summary>
    public class AlarmManagementBase : ComponentBase, IDisposable
    {
        [Inject]
        public IAlarmManagementService AlarmManagementService { get; set; } = null!;

        [Inject]
        public IJSRuntime jsRuntime { get; set; } = null!;

        [Inject]
        public NavigationManager NavigationManager { get; set; } = null!;
        [Inject]
        protected IMatToaster Toaster { get; set; } = null!;
        [Inject]
        protected IUserOptionsProvider UserOptionsProvider { get; set; } = null!;
        [Inject]
        protected IUserProvider UserProvider { get; set; } = null!;
        [Inject]
        private AuthenticationStateProvider AuthenticationStateProvider { get; set; } = null!;

        /// <summary>
        /// Route parameter whose value is stored in the user options. A blank stored value reads
        /// back as "All", and setting null keeps the previous value.
        /// </summary>
        [Parameter]
        public string Location
        {
            get
            {
                // Every accessor fetches the options again and assigns into the returned object
                // without saving it elsewhere. The setters therefore depend on the provider
                // handing back the same per-user instance each time.
                var options = UserOptionsProvider.GetAlarmManagementOptionsForUser(UserProvider.GetUserName());

                if (!string.IsNullOrWhiteSpace(options.Location))
                    return options.Location;

                return "All";
            }
            set
            {
                var options = UserOptionsProvider.GetAlarmManagementOptionsForUser(UserProvider.GetUserName());

                options.Location = value ?? options.Location;
            }
        }

        /// <summary>
        /// Loaded by AlarmManagementService.GetSiteStatus, and the source of all panel and
        /// process-tag lists; UpdatePanelList reads Site.Panels, so Site must be set before it
        /// runs.
        /// </summary>
        public SiteOverviewView Site { get; set; } = null!;
        protected List<SiteOverviewPanelView> Panels { get; set; } = new();

        /// <summary>
        /// Its setter rebuilds the lists; here the value is otherwise only used to highlight
        /// matches in HighlightText.
        /// </summary>
        protected string Filter
        {
            get
            {
                var options = UserOptionsProvider.GetAlarmManagementOptionsForUser(UserProvider.GetUserName());

                return options.Filter ?? string.Empty;
            }
            set
            {
                var options = UserOptionsProvider.GetAlarmManagementOptionsForUser(UserProvider.GetUserName());

                options.Filter = value ?? string.Empty;

                UpdatePanelList();
            }
        }

        protected AlarmListType ListType
        {
            get
            {
                var options = UserOptionsProvider.GetAlarmManagementOptionsForUser(UserProvider.GetUserName());

                return options.ListType;
            }
            set
            {
                var options = UserOptionsProvider.GetAlarmManagementOptionsForUser(UserProvider.GetUserName());

                options.ListType = value;

                UpdatePanelList();
            }
        }

        protected AlarmListSortOption SortOption
        {
            get
            {
                var options = UserOptionsProvider.GetAlarmManagementOptionsForUser(UserProvider.GetUserName());

                return options.SortOption;
            }
            set
            {
                var options = UserOptionsProvider.GetAlarmManagementOptionsForUser(UserProvider.GetUserName());

                options.SortOption = value;

                UpdatePanelList();
            }
        }
        /// <summary>
        /// Sort direction for SortPanelList; false gives descending order, so the largest alarm
        /// counts or the last names come first until ChangeSorting toggles it.
        /// </summary>
        private bool _ascending = false;

        protected List<ProcessTag> ProcessTags { get; private set; } = new();
        protected ProcessTag SelectedProcessTag { get; private set; } = new ProcessTag();

        /// <summary>
        /// Every list type except ProcessTag, including LOTO and ForcedOn, shows the selected
        /// panel's circuits.
        /// </summary>
        protected List<SiteOverviewCircuitView> Circuits =>
            ListType != AlarmListType.ProcessTag ? SelectedPanel!.Circuits : SelectedProcessTag!.Circuits;

        protected EmbryxAlarmState SiteAlarmState => GetSiteAlarmState();
        /// <summary>
        /// LOTO and ForcedOn views always report Normal here, because the only cases that compute a
        /// state are Panel and ProcessTag.
        /// </summary>
        protected EmbryxAlarmState SelectedItemAlarmState =>
            ListType switch
            {
                AlarmListType.Panel =>
                    GetPanelAlarmState(),
                AlarmListType.ProcessTag =>
                    GetProcessTagAlarmState(),
                _ =>
                    EmbryxAlarmState.Normal,
            };

        private SiteOverviewPanelView _selectedPanel = new();
        /// <summary>
        /// Setting the panel also writes its id to the user options, or Guid.Empty for null, which
        /// lets the selection be restored on the next initialisation.
        /// </summary>
        protected SiteOverviewPanelView SelectedPanel
        {
            get => _selectedPanel;
            private set
            {
                _selectedPanel = value;

                SelectedPanelId = value?.PanelId ?? Guid.Empty;
            }
        }
        private Guid SelectedPanelId
        {
            get
            {
                var options = UserOptionsProvider.GetAlarmManagementOptionsForUser(UserProvider.GetUserName());

                return options.SelectedPanelId;
            }
            set
            {
                var options = UserOptionsProvider.GetAlarmManagementOptionsForUser(UserProvider.GetUserName());

                options.SelectedPanelId = value;
            }
        }

        /// <summary>
        /// Blazor finishes this method before it calls OnParametersSet, so Site is already loaded
        /// when OnParametersSet reads Site.Panels.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            var user = (await AuthenticationStateProvider.GetAuthenticationStateAsync()).User;

            if (user.Identity?.IsAuthenticated == false)
                NavigationManager.NavigateTo("/Identity/Account/Login", forceLoad: false);

            // Prefers the panel held in memory; if its id is empty it falls back to the id saved
            // in the user options.
            var currentPanelId = SelectedPanel?.PanelId ?? Guid.Empty;

            if (currentPanelId == Guid.Empty)
                currentPanelId = SelectedPanelId;

            Site = await AlarmManagementService.GetSiteStatus();

            // A stored location other than "All" moves the browser to that location's route, so
            // the URL matches the saved choice.
            if (Location != "All")
            {
                NavigationManager.NavigateTo($"/{Location}", forceLoad: false);
            }

            UpdatePanelList();

            // Restores the earlier panel by id, otherwise the first panel, otherwise an empty
            // placeholder so SelectedPanel and Circuits never dereference null.
            SelectedPanel = Panels.FirstOrDefault(o => o.PanelId == currentPanelId) ?? Panels.FirstOrDefault() ?? new SiteOverviewPanelView();

            ShowCircuitList(SelectedPanel);

            // These four handlers and LocationChanged are removed again in Dispose; the timer
            // starts only after the handlers are attached.
            AlarmManagementService.AlarmUpdated += InvokeStateChange;
            AlarmManagementService.UpdateCommStatus += InvokeStateChange;
            AlarmManagementService.UpdateObjectGraph += ObjectGraphUpdated;
            AlarmManagementService.OnRefresh += SortPanelList;

            NavigationManager.LocationChanged += OnLocationChanged;

            AlarmManagementService.StartTimer();
        }

        /// <summary>
        /// Compares the last URL segment with Location; for example "/North" with Location "North"
        /// keeps the refresh timer running, while any other route stops it.
        /// </summary>
        private void OnLocationChanged(object? sender, LocationChangedEventArgs e)
        {
            if(e.Location.Split('/', StringSplitOptions.None).Last() == Location)
            {
                AlarmManagementService.StartTimer();
            }
            else
            {
                AlarmManagementService.StopTimer();
            }
        }

        /// <summary>
        /// Rebuilds the lists after the site's structure changes, keeping the selected panel by id
        /// just as initialisation does, and then asks for a re-render.
        /// </summary>
        private async void ObjectGraphUpdated()
        {
            var currentPanelId = SelectedPanel?.PanelId ?? Guid.Empty;

            Site = await AlarmManagementService.GetSiteStatus();

            UpdatePanelList();

            SelectedPanel = Panels.FirstOrDefault(o => o.PanelId == currentPanelId) ?? Panels.FirstOrDefault() ?? new SiteOverviewPanelView();

            ShowCircuitList(SelectedPanel);

            InvokeStateChange();
        }

        /// <summary>
        /// Routes StateHasChanged through the component's dispatcher, so service events can trigger
        /// a render from outside the renderer's context.
        /// </summary>
        private void InvokeStateChange() => InvokeAsync(StateHasChanged);

        /// <summary>
        /// Runs whenever the route parameter changes. If no panel belongs to the requested
        /// location, it resets to "All" and navigates there.
        /// </summary>
        protected override void OnParametersSet()
        {
            //Check that the selected location has a panel
            if (Site.Panels.All(o => o.Location != Location))
            {
                Location = "All";
                NavigationManager.NavigateTo("/All", forceLoad: false);
            }

            UpdatePanelList();
        }

        protected void ChangeLocation(ChangeEventArgs e)
        {
            while (AlarmManagementService.IsRefreshing)
            {
                Task.Delay(TimeSpan.FromMilliseconds(100));
            }

            // A null event value leaves the stored location unchanged (see the Location setter),
            // and navigation then happens only for a non-empty value.
            Location = e.Value?.ToString();

            if(Location.IsNotNullOrEmpty())
            {
                NavigationManager.NavigateTo($"/{Location}", forceLoad: false);
            }
        }

        /// <summary>
        /// Flips the direction and re-sorts the current list; called twice, it returns the list to
        /// descending order.
        /// </summary>
        protected void ChangeSorting()
        {
            _ascending = !_ascending;

            SortPanelList();

            InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Also handles the service's OnRefresh event. It reorders Panels or ProcessTags in place
        /// of the old list, and leaves them untouched for list types or sort options it does not
        /// handle.
        /// </summary>
        protected void SortPanelList()
        {
            switch (SortOption)
            {
                case AlarmListSortOption.Alarm:
                    switch (ListType)
                    {
                        // First order by if the panel has alarm(s) the descending order by Active, Pending and Acknowledged alarms. If there are no alarms order by name
                        case AlarmListType.Panel:
                            Panels = !_ascending ?
                                Panels.OrderByDescending(o => o.NumActive).ThenByDescending(o => o.NumPending).ThenByDescending(o => o.NumAcknowledged).ThenBy(o => o.Name).ToList() :
                                Panels.OrderBy(o => o.NumActive).ThenBy(o => o.NumPending).ThenBy(o => o.NumAcknowledged).ThenBy(o => o.Name).ToList();
                            break;
                        case AlarmListType.ProcessTag:
                            // NumActive for a process tag already includes pending alarms (see
                            // UpdatePanelList), and the summed pending count then acts as a
                            // tie-breaker.
                            ProcessTags = !_ascending ?
                                ProcessTags.OrderByDescending(o => o.NumActive).ThenByDescending(o => o.Circuits.Sum(a => a.NumberOfPendingAlarms)).ThenByDescending(o => o.NumAcknowledged).ThenBy(o => o.Name).ToList() :
                                ProcessTags.OrderBy(o => o.NumActive).ThenBy(o => o.Circuits.Sum(a => a.NumberOfPendingAlarms)).ThenBy(o => o.NumAcknowledged).ThenBy(o => o.Name).ToList();
                            break;
                        // LOTO and ForcedOn sort by their own single count, then by name ascending
                        // whatever the direction.
                        case AlarmListType.LOTO:
                            Panels = !_ascending ?
                                Panels.OrderByDescending(o => o.NumLockoutTagOut).ThenBy(o => o.Name).ToList() :
                                Panels.OrderBy(o => o.NumLockoutTagOut).ThenBy(o => o.Name).ToList();
                            break;
                        case AlarmListType.ForcedOn:
                            Panels = !_ascending ?
                                Panels.OrderByDescending(o => o.NumForcedOn).ThenBy(o => o.Name).ToList() :
                                Panels.OrderBy(o => o.NumForcedOn).ThenBy(o => o.Name).ToList();
                            break;
                        default:
                            break;
                    }
                    break;
                case AlarmListSortOption.Name:
                    switch (ListType)
                    {
                        // Order by panel name only
                        case AlarmListType.Panel:
                            Panels = !_ascending ?
                                Panels.OrderByDescending(p => p.Name).ToList() :
                                Panels.OrderBy(p => p.Name).ToList();
                            break;
                        case AlarmListType.ProcessTag:
                            ProcessTags = !_ascending ?
                                ProcessTags.OrderByDescending(p => p.Name).ToList() :
                                ProcessTags.OrderBy(p => p.Name).ToList();
                            break;
                        case AlarmListType.LOTO:
                            Panels = !_ascending ?
                                Panels.OrderByDescending(p => p.Name).ToList() :
                                Panels.OrderBy(p => p.Name).ToList();
                            break;
                        case AlarmListType.ForcedOn:
                            Panels = !_ascending ?
                                Panels.OrderByDescending(p => p.Name).ToList() :
                                Panels.OrderBy(p => p.Name).ToList();
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }

            InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Filters by location, sorts, and fixes the selection for the current list type. LOTO and
        /// ForcedOn reuse the existing Panels and only re-sort them.
        /// </summary>
        protected void UpdatePanelList()
        {
            if (ListType == AlarmListType.Panel)
            {
                // "All" or a blank location shows every panel of the site; otherwise, for example,
                // "North" keeps only the panels whose Location equals "North".
                Panels = Location == "All" || string.IsNullOrWhiteSpace(Location) ?
                        Site.Panels :
                        Site.Panels.Where(o => o.Location == Location).ToList();

                SortPanelList();

                // Keeps the same panel selected if it survived filtering and sorting; otherwise
                // the first panel, or an empty placeholder, is selected.
                var currentPanelId = SelectedPanel?.PanelId ?? Guid.Empty;

                SelectedPanel = Panels.FirstOrDefault(o => o.PanelId == currentPanelId) ?? Panels.FirstOrDefault() ?? new SiteOverviewPanelView();


                ShowCircuitList(SelectedPanel);
            }
            else if (ListType == AlarmListType.ProcessTag)
            {
                var circuits = new List<SiteOverviewCircuitView>();

                if (Location == "All" || string.IsNullOrWhiteSpace(Location))
                {
                    circuits = Site.Panels.SelectMany(o => o.Circuits).ToList();
                }
                else
                {
                    circuits = Site.Panels.Where(o => o.Location == Location).SelectMany(o => o.Circuits).ToList();
                }

                // Groups circuits by process tag name. For example, two "Heat" circuits with 1
                // active plus 2 pending and 0 active plus 1 pending alarms give a "Heat" tag with
                // NumActive 4. Circuits with a blank tag name are shown under a placeholder name.
                ProcessTags = circuits.GroupBy(o => o.ProcessTagName)
                .Select(g => new ProcessTag
                {
                    Name = string.IsNullOrWhiteSpace(g.Key) ? "-- NO PROCESS TAG --" : g.Key,
                    NumActive = g.Sum(o => o.NumberOfActiveAlarms + o.NumberOfPendingAlarms),
                    NumAcknowledged = g.Sum(o => o.NumberOfAcknowledgedAlarms),
                    Circuits = g.Select(o => o).ToList()
                }).ToList();

                SortPanelList();

                // Keeps the current selection while a tag with the same name still exists;
                // otherwise selects the first tag, or an empty tag when there are none.
                if (SelectedProcessTag == null || ProcessTags.All(o => o.Name != SelectedProcessTag.Name))
                {
                    SelectedProcessTag = ProcessTags.FirstOrDefault() ?? new ProcessTag();
                }
            }
            else if (ListType == AlarmListType.LOTO || ListType == AlarmListType.ForcedOn)
            {
                SortPanelList();
            }
        }

        /// <summary>
        /// Clearing through the property also rebuilds the lists. Focus then returns to the element
        /// with id "searchInput" through the JavaScript function "focusById".
        /// </summary>
        protected async Task ClearFilter()
        {
            Filter = string.Empty;

            await jsRuntime.InvokeAsync<string>("focusById", "searchInput");
        }

        protected void ShowCircuitList(SiteOverviewPanelView panel)
        {
            SelectedPanel = panel;
        }

        protected void ShowCircuitList(ProcessTag processTag)
        {
            SelectedProcessTag = processTag;
        }

        /// <summary>
        /// Opens the first circuit of the panel. If the panel is not in Panels, has no circuits, or
        /// its first circuit id is empty, a toast is shown instead.
        /// </summary>
        protected void NavigateToPanelDetail(Guid panelId)
        {
            var circuitId = Panels.FirstOrDefault(p => p.PanelId == panelId)?.Circuits.FirstOrDefault()?.CircuitId;

            if (circuitId.HasValue && circuitId != Guid.Empty)
                NavigationManager.NavigateTo($"panel/{panelId}/circuit/{circuitId}", forceLoad: false);
            else
                Toaster.Add("No circuit found", MatToastType.Danger, "Error");
        }

        /// <summary>
        /// The returned MarkupString is rendered as HTML without encoding.
        /// </summary>
        protected MarkupString HighlightText(string text)
        {
            return new MarkupString(text.HighlightKeyWords(Filter, "orange"));
        }

        /// <summary>
        /// The result is Error if any panel in the current location is in Error, otherwise Warning
        /// if any is in Warning, otherwise Normal.
        /// </summary>
        private EmbryxAlarmState GetSiteAlarmState()
        {
            var alarmState = EmbryxAlarmState.Normal;

            // FirstOrDefault is used only to walk the panels and stop early; its returned panel is
            // ignored.
            Panels?
                .Where(o => o.Location == Location || Location == "All")
                .FirstOrDefault(o =>
                {
                    var panelState = GetHighestPanelAlarmState(o);

                    if (panelState != EmbryxAlarmState.Normal)
                        alarmState = panelState;

                    // Stopping at the first Error means a later panel can only overwrite a Warning
                    // with another Warning or with Error.
                    return (alarmState == EmbryxAlarmState.Error);
                });

            return alarmState;
        }

        private EmbryxAlarmState GetPanelAlarmState()
        {
            return GetHighestPanelAlarmState(SelectedPanel);
        }

        private EmbryxAlarmState GetProcessTagAlarmState()
        {
            return GetHighestProcessTagAlarmState(SelectedProcessTag);
        }

        /// <summary>
        /// Active or pending alarms give Error, acknowledged alarms alone give Warning. For
        /// example, 0 active, 2 pending gives Error, and 0, 0, 3 acknowledged gives Warning.
        /// </summary>
        private static EmbryxAlarmState GetHighestPanelAlarmState(SiteOverviewPanelView panel)
        {
            return panel switch
            {
                null => EmbryxAlarmState.Normal,
                _ => (panel.NumActive + panel.NumPending) > 0 ? EmbryxAlarmState.Error : panel.NumAcknowledged > 0 ? EmbryxAlarmState.Warning : EmbryxAlarmState.Normal,
            };
        }

        /// <summary>
        /// Checks only NumActive, because for a process tag it already counts pending alarms.
        /// </summary>
        private static EmbryxAlarmState GetHighestProcessTagAlarmState(ProcessTag processTag)
        {
            return processTag switch
            {
                null => EmbryxAlarmState.Normal,
                _ => (processTag.NumActive) > 0 ? EmbryxAlarmState.Error : processTag.NumAcknowledged > 0 ? EmbryxAlarmState.Warning : EmbryxAlarmState.Normal,
            };

        }

        /// <summary>
        /// Detaches the same handlers that OnInitializedAsync attached, so the service and
        /// NavigationManager stop calling into a disposed component; the timer is not stopped here.
        /// </summary>
        public void Dispose()
        {
            AlarmManagementService.AlarmUpdated -= InvokeStateChange;
            AlarmManagementService.UpdateCommStatus -= InvokeStateChange;
            AlarmManagementService.UpdateObjectGraph -= ObjectGraphUpdated;
            AlarmManagementService.OnRefresh -= SortPanelList;

            NavigationManager.LocationChanged -= OnLocationChanged;
        }
    }
}
