/*
 * Drives the alarms dashboard page. On initialization it builds the table from the dashboard
 * service's active alarm and circuit status views. It then restores the filter, sort and page-size
 * choices and the per-tab column layouts from browser local storage and applies them.
 * SortAndFilterData is the central path: it picks the source rows for the selected tab, narrows
 * them by panel, location, alarm type and a tab-specific state flag, sorts them and writes the
 * settings back to storage. Service events registered after the first render rerun that path on
 * the renderer's context, and Dispose detaches them; the shown rows can also be downloaded as CSV.
 */
#region

using System.Security.Claims;
using System.Text;
using System.Text.Json;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.JSInterop;
using ServiceStack;
using StringExtensions = ServiceStack.StringExtensions;
using Galvinia.TraceNetCloud.BlazorUI.Components.Shared;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;
using Galvinia.TraceNetCloud.BlazorUI.Helper;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.Models;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;
using Galvinia.TraceNetCloud.Query.QueryHandlers.ActiveAlarms.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.ActiveAlarms.Views;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Dashboard.Models;
#endregion

namespace Galvinia.TraceNetCloud.BlazorUI.Pages;

public class AlarmsDashboardBase : ComponentBase, IDisposable
{
    [Inject] public IAlarmsDashboardService AlarmsDashboardService { get; set; } = null!;
    [Inject] protected IWebConsoleLogger WebConsoleLogger { get; set; } = null!;
    [Inject] protected IJSRuntime JsRuntime { get; set; } = null!;
    [Inject] protected ILocalStorageService LocalStorage { get; set; } = null!;
    [Inject] private AuthenticationStateProvider AuthenticationStateProvider { get; set; }
    [Inject] private NavigationManager NavigationManager { get; set; }

    protected bool Hide { get; set; }
    protected bool DropdownVisible { get; set; }

    /// <summary>
    /// Icon class for the download button; DownloadCsv swaps it for a spinning icon while an export
    /// runs and restores it afterwards.
    /// </summary>
    protected string icon = "mdi-download";
    /// <summary>
    /// Set while an export runs, so a second click during the export returns at once.
    /// </summary>
    private bool isDownloadingCSV;
    /// <summary>
    /// Rows per page, restored from the "pageSize" settings entry and saved again by PageSized.
    /// </summary>
    public int PageSize = 100;
    /// <summary>
    /// Chooses the source of the rows, the key of the column layout in "ColumnsCache" and which
    /// state flags SortAndFilterData honours.
    /// </summary>
    public DashboardTab SelectedTab = DashboardTab.Alarms;

    /// <summary>
    /// Rows after filtering and sorting; each pass replaces this with a new list instead of editing
    /// it in place.
    /// </summary>
    public List<DashboardViewItem> TableEntries = [];

    /// <summary>
    /// An empty list means that field is not filtered; the flag value None applies no state filter.
    /// </summary>
    public (DashboardStateFilters Filter, List<string> Locations, List<string> Panels, List<EmbryxAlarmType>
        AlarmTypes) CurrentFilters = (DashboardStateFilters.None, [], [], []);

    /// <summary>
    /// Count per panel name, filled by SetAlarmsPerPanel; what is counted depends on the selected
    /// tab.
    /// </summary>
    public Dictionary<string, int> ActiveEntriesPerPanel = new();
    public AlarmsDashboardColumns SortColumn;

    /// <summary>
    /// Only Desc reverses the order in SortData, so Off still sorts ascending whenever SortColumn
    /// maps to a key.
    /// </summary>
    public AlarmsDashboardTableBase.SortDirection SortDirection =
        AlarmsDashboardTableBase.SortDirection.Off;

    /// <summary>
    /// Visible columns in display order, stored as comma-joined enum names under the selected tab's
    /// key in "ColumnsCache".
    /// </summary>
    public List<AlarmsDashboardColumns> Columns = [];

    // This is a hierarchy of columns, in the order that they should appear from left to right.
    protected List<AlarmsDashboardColumns> ColumnOptions =
    [
        AlarmsDashboardColumns.Status,
        AlarmsDashboardColumns.Circuit,
        AlarmsDashboardColumns.AlarmType,
        AlarmsDashboardColumns.ActivatedAt,
        AlarmsDashboardColumns.LiveTemperatureReading,
        AlarmsDashboardColumns.LiveCurrentReading,
        AlarmsDashboardColumns.LiveReadingDate,
        AlarmsDashboardColumns.SetPointAtAlarm,
        AlarmsDashboardColumns.Location,
        AlarmsDashboardColumns.Panel,
        AlarmsDashboardColumns.RecentNote,
        AlarmsDashboardColumns.ControllerType
    ];

    /// <summary>
    /// Builds a new list from the service on every read, so each access sees the service's latest
    /// circuit statuses.
    /// </summary>
    private List<CircuitStatusView> CircuitStatusView
        => AlarmsDashboardService.CircuitStatusView.ToList();

    /// <summary>
    /// Saved settings read back from local storage under the key "AlarmsDashboardCache", with
    /// entries "filter", "sort", "direction" and "pageSize".
    /// </summary>
    private Dictionary<string, string> AlarmsDashboardCache { get; set; }

    public List<ActivePanelViewItem> PanelViewItems =>
        AlarmsDashboardService.ActiveAlarmView?.ActivePanels?.ToList();

    /// <summary>
    /// Flattens the nested dictionaries of active alarms into one list; the result is null when the
    /// service has no alarm view or no alarms dictionary.
    /// </summary>
    public List<ActiveAlarmViewItem> AlarmViewItems =>
        AlarmsDashboardService.ActiveAlarmView?.ActiveAlarms?.Values
            .SelectMany(x =>
                x.Values.SelectMany(y => y))
            .ToList();

    protected override async Task OnInitializedAsync()
    {
        var authState = await AuthenticationStateProvider.GetAuthenticationStateAsync();
        var user = authState.User;
        if (user.Identity?.IsAuthenticated == false)
        {
            NavigationManager.NavigateTo("/Identity/Account/Login");
        }

        // Fills the table before any saved filter is applied, so the page starts from the full
        // alarm list.
        TableEntries = DashboardHelper.PopulateDashboardViewItem(AlarmViewItems);

        var alarmsDashboardCache =
            await LocalStorage.GetItemAsync<Dictionary<string, string>>(nameof(AlarmsDashboardCache));
        AlarmsDashboardCache = alarmsDashboardCache;

        if (AlarmsDashboardCache == null)
        {
            AlarmsDashboardCache = new Dictionary<string, string>();
        }
        else
        {
            // Reapplying the saved filter runs the whole filter and sort pass, which also writes
            // the settings back through UpdateCache.
            CurrentFilters = DeserializeCurrentFilter(AlarmsDashboardCache["filter"]);
            SortAndFilterData(CurrentFilters);
            // When the saved filter leaves no rows, the saved settings are removed and the filters
            // cleared; LoadData below then rebuilds the rows with no filtering.
            if (TableEntries.Count == 0)
            {
                await LocalStorage.RemoveItemAsync(nameof(AlarmsDashboardCache));
                CurrentFilters = (0, [], [], []);
            }

            try
            {
                // A missing key throws KeyNotFoundException, caught below, so the entries read
                // before it stay applied and the later ones keep their current values.
                Enum.TryParse(AlarmsDashboardCache["sort"], out SortColumn);
                Enum.TryParse(AlarmsDashboardCache["direction"], out SortDirection);
                _ = int.TryParse(AlarmsDashboardCache["pageSize"], out PageSize);
            }
            catch // A cache entry is missing, do nothing.
            {
            }
        }

        // Applies the current filters and sort and computes the per-panel counts.
        await LoadData();

        // Column layouts are kept per tab; every stored name must parse back into
        // AlarmsDashboardColumns.
        var columnsCache = await LocalStorage.GetItemAsync<Dictionary<string, string>>("ColumnsCache");

        if (columnsCache != null && columnsCache.TryGetValue(SelectedTab.ToString(), out var columnsForTab))
        {
            Columns = columnsForTab.Split(',').Select(c => Enum.Parse<AlarmsDashboardColumns>(c)).ToList();
        }
        else
        {
            Columns =
            [
                AlarmsDashboardColumns.Checkbox,
                AlarmsDashboardColumns.Status,
                AlarmsDashboardColumns.Circuit,
                AlarmsDashboardColumns.AlarmType,
                AlarmsDashboardColumns.LiveTemperatureReading,
                AlarmsDashboardColumns.LiveCurrentReading,
                AlarmsDashboardColumns.LiveReadingDate,
                AlarmsDashboardColumns.SetPointAtAlarm,
                AlarmsDashboardColumns.ActivatedAt,
                AlarmsDashboardColumns.Location,
                AlarmsDashboardColumns.Panel,
            ];

            // Creates an empty layout dictionary so later reads in SaveColumnsToCache and
            // ChangeTab find one in storage.
            if (columnsCache == null)
            {
                await LocalStorage.SetItemAsync("ColumnsCache", new Dictionary<string, string>());
            }
        }

        StateHasChanged();
    }

    /// <summary>
    /// Adds the column at the end or removes it; repeated calls with the same arguments change
    /// nothing, and the change is not saved here.
    /// </summary>
    public void ToggleColumn(AlarmsDashboardColumns column, bool isChecked)
    {
        if (isChecked && !Columns.Contains(column))
        {
            Columns.Add(column);
        }
        else if (!isChecked && Columns.Contains(column))
        {
            Columns.Remove(column);
        }
    }

    /// <summary>
    /// Example: with [Checkbox, Status, Circuit], moving Circuit up gives [Checkbox, Circuit,
    /// Status], while moving Status up does nothing because index 1 may not move, so slot 0 is
    /// never replaced. Moving the last column down also does nothing, but the layout is saved
    /// either way.
    /// </summary>
    public async Task MoveColumn(AlarmsDashboardColumns column, bool moveUp)
    {
        var index = Columns.IndexOf(column);
        if (index == -1) return;

        if (moveUp && index > 1)
        {
            Columns.RemoveAt(index);
            Columns.Insert(index - 1, column);
        }
        else if (!moveUp && index < Columns.Count - 1)
        {
            Columns.RemoveAt(index);
            Columns.Insert(index + 1, column);
        }

        await SaveColumnsToCache();
    }

    /// <summary>
    /// Reads, edits and writes back the whole layout dictionary so that the other tabs' saved
    /// layouts are kept.
    /// </summary>
    public async Task SaveColumnsToCache()
    {
        var serializedColumns = string.Join(",", Columns.Select(c => c.ToString()));
        var columnsCache = await LocalStorage.GetItemAsync<Dictionary<string, string>>("ColumnsCache");

        if (columnsCache != null)
        {
            columnsCache[SelectedTab.ToString()] = serializedColumns;
            await LocalStorage.SetItemAsync("ColumnsCache", columnsCache);
        }
        else
        {
            await LocalStorage.SetItemAsync("ColumnsCache",
                new Dictionary<string, string> { { SelectedTab.ToString(), serializedColumns } });
        }
    }

    /// <summary>
    /// Loads the saved layout of the new tab, or that tab's default column list when none is saved;
    /// a tab without a default keeps the current columns.
    /// </summary>
    protected async void ChangeTab(DashboardTab newTab)
    {
        SelectedTab = newTab;
        var columnsCache = await LocalStorage.GetItemAsync<Dictionary<string, string>>("ColumnsCache");

        if (columnsCache.TryGetValue(SelectedTab.ToString(), out var columnsForTab))
        {
            Columns = columnsForTab.Split(',').Select(c => Enum.Parse<AlarmsDashboardColumns>(c)).ToList();
        }
        else
        {
            Columns = newTab switch
            {
                DashboardTab.LOTO =>
                [
                    AlarmsDashboardColumns.Checkbox,
                    AlarmsDashboardColumns.Circuit,
                    AlarmsDashboardColumns.LockedOutStatus,
                    AlarmsDashboardColumns.LockedOutAt,
                    AlarmsDashboardColumns.LockedOutBy,
                    AlarmsDashboardColumns.Location,
                    AlarmsDashboardColumns.Panel,
                    AlarmsDashboardColumns.ControllerType,
                    AlarmsDashboardColumns.ProcessTag,
                    AlarmsDashboardColumns.RecentNote,
                ],
                DashboardTab.ForcedOn =>
                [
                    AlarmsDashboardColumns.Checkbox,
                    AlarmsDashboardColumns.Circuit,
                    AlarmsDashboardColumns.CurrentPowerState,
                    AlarmsDashboardColumns.ForcedOnAt,
                    AlarmsDashboardColumns.ForcedOnBy,
                    AlarmsDashboardColumns.Location,
                    AlarmsDashboardColumns.Panel,
                    AlarmsDashboardColumns.ControllerType,
                    AlarmsDashboardColumns.ProcessTag,
                    AlarmsDashboardColumns.RecentNote,
                ],
                DashboardTab.Alarms =>
                [
                    AlarmsDashboardColumns.Checkbox,
                    AlarmsDashboardColumns.Status,
                    AlarmsDashboardColumns.Circuit,
                    AlarmsDashboardColumns.AlarmType,
                    AlarmsDashboardColumns.SetPointAtAlarm,
                    AlarmsDashboardColumns.LiveTemperatureReading,
                    AlarmsDashboardColumns.LiveCurrentReading,
                    AlarmsDashboardColumns.LiveReadingDate,
                    AlarmsDashboardColumns.ActivatedAt,
                    AlarmsDashboardColumns.Location,
                    AlarmsDashboardColumns.Panel,
                    AlarmsDashboardColumns.RecentNote,
                ],
                _ => Columns
            };
        }

        // The column picker lists the current columns followed by every other column, minus the
        // Checkbox column, so its options follow the order of the tab's current columns.
        ColumnOptions = Columns.Union(Enum.GetValues<AlarmsDashboardColumns>())
            .Where(x => x != AlarmsDashboardColumns.Checkbox).ToList();
        // Rebuilds the rows and per-panel counts from the new tab's source with the current
        // filters.
        await LoadData();
    }

    /// <summary>
    /// The filter is stored as a JSON string inside the settings dictionary; the storage write is
    /// started but not awaited, so the method returns before it completes.
    /// </summary>
    private void UpdateCache()
    {
        var columns = new Dictionary<string, string>
        {
            { "filter", SerializeCurrentFilter(CurrentFilters) },
            { "sort", SortColumn.ToString() },
            { "direction", SortDirection.ToString() },
            { "pageSize", PageSize.ToString() }
        };

        LocalStorage.SetItemAsync(nameof(AlarmsDashboardCache), columns);
    }

    /// <summary>
    /// Subscribes only on the first render, so each handler is attached once and matches the
    /// removal in Dispose.
    /// </summary>
    protected override void OnAfterRender(bool firstRender)
    {
        if (firstRender)
        {
            AlarmsDashboardService.AlarmUpdated += AlarmUpdate;
            AlarmsDashboardService.SettingUpdated += SettingUpdate;
            AlarmsDashboardService.ReadingUpdated += ReadingUpdate;
        }
    }

    /// <summary>
    /// Runs synchronously and returns a finished Task, which lets the event handlers pass it to
    /// InvokeAsync.
    /// </summary>
    protected Task LoadData()
    {
        SortAndFilterData(CurrentFilters);
        SetAlarmsPerPanel();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Re-sorts the current rows without filtering them again, then saves the new sort choice.
    /// </summary>
    public void ToggleSortDirection((AlarmsDashboardColumns column, AlarmsDashboardTableBase.SortDirection direction)
        criteria)
    {
        SortColumn = criteria.column;
        SortDirection = criteria.direction;

        SortData();

        UpdateCache();
    }

    /// <summary>
    /// Only stores the size and saves it; the rows are not rebuilt.
    /// </summary>
    public void PageSized(int pageSize)
    {
        PageSize = pageSize;
        UpdateCache();
    }

    /// <summary>
    /// The service may raise its events off the renderer's context, so InvokeAsync runs LoadData on
    /// that context.
    /// </summary>
    private async void AlarmUpdate()
    {
        await InvokeAsync(LoadData);
    }

    private async void ReadingUpdate()
    {
        await InvokeAsync(LoadData);
    }

    private async void SettingUpdate()
    {
        await InvokeAsync(LoadData);
    }

    /// <summary>
    /// Maps the sort column to a key. Columns without a mapping, such as the live readings or
    /// Checkbox, give a null selector and leave the order unchanged. For SetPointAtAlarm, a
    /// threshold of "12.5" with a unit sorts as 12.5, while a threshold with no unit or with text
    /// that is not a number gives null, which comes first in ascending order. ActivatedAt falls
    /// back to LastStateChangeDateTime when ActiveState is null.
    /// </summary>
    private void SortData()
    {
        Func<DashboardViewItem, object> keySelector = SortColumn switch
        {
            AlarmsDashboardColumns.Status => s => s.AlarmState,
            AlarmsDashboardColumns.Circuit => s => s.CircuitName,
            AlarmsDashboardColumns.AlarmType => s => s.AlarmType.ToString(),
            AlarmsDashboardColumns.ActivatedAt => s => s.ActiveState ?? s.LastStateChangeDateTime,
            AlarmsDashboardColumns.Location => s => s.LocationName,
            AlarmsDashboardColumns.Panel => s => s.PanelName,
            AlarmsDashboardColumns.RecentNote => s => s.RecentCircuitNote,
            AlarmsDashboardColumns.CurrentPowerState => s => s.PowerStateValue,
            AlarmsDashboardColumns.ControllerType => s => s.ControllerType,
            AlarmsDashboardColumns.LockedOutStatus => s => s.LockoutTagOutValue,
            AlarmsDashboardColumns.LockedOutAt => s => s.LockoutTagOutLastModifiedAt,
            AlarmsDashboardColumns.LockedOutBy => s => s.LockoutTagOutLastModifiedBy,
            AlarmsDashboardColumns.ForcedOnAt => s => s.PowerStateLastModifiedAt,
            AlarmsDashboardColumns.ForcedOnBy => s => s.PowerStateLastModifiedBy,
            AlarmsDashboardColumns.SetPointAtAlarm => s =>
                decimal.TryParse(s.AlarmThreshold, out var i) && !string.IsNullOrEmpty(s.Unit) ? i : null,
            _ => null
        };

        if (keySelector != null)
        {
            // Any direction other than Desc sorts ascending; OrderBy is stable, so rows with equal
            // keys keep their earlier relative order.
            TableEntries = SortDirection != AlarmsDashboardTableBase.SortDirection.Desc
                ? new List<DashboardViewItem>(TableEntries.OrderBy(keySelector))
                : new List<DashboardViewItem>(TableEntries.OrderByDescending(keySelector));
        }
    }

    private void SortNewAlarmsToTop()
    {
        // Sort new alarms by newest first.
        var newState = TableEntries.Where(o => (int)o.AlarmState == 255)
            .OrderByDescending(o => o.ActiveState ?? o.LastStateChangeDateTime)
            .ToList();

        // Sort unacknowledged alarms by newest first.
        var unackedState = TableEntries.Where(o => o.AlarmState == EmbryxAlarmState.Active)
            .OrderByDescending(o => o.AcknowledgingState ?? o.LastStateChangeDateTime)
            .ToList();
        var ackedState = TableEntries.Where(o => o.AlarmState == EmbryxAlarmState.Acknowledged)
            .OrderByDescending(o => o.AcknowledgedState ?? o.LastStateChangeDateTime)
            .ToList();

        TableEntries = [..newState, ..unackedState, ..ackedState];
    }

    /// <summary>
    /// Counts come from the whole source view, not the filtered rows. On Alarms, alarms whose state
    /// is not the default are counted; on LOTO, circuits whose lockout value is "On"; on ForcedOn,
    /// circuits whose power state starts with "Forced On". Example: a panel with three circuits,
    /// two of them locked out, gives 2. A null view yields an empty dictionary, and any other tab
    /// keeps the previous counts.
    /// </summary>
    private void SetAlarmsPerPanel()
    {
        ActiveEntriesPerPanel = SelectedTab switch
        {
            DashboardTab.Alarms =>
                AlarmViewItems?.GroupBy(item => item.PanelName)
                    .ToDictionary(panelGroup => panelGroup.Key, panelGroup => panelGroup.Count(o => o.AlarmState != default)),
            DashboardTab.LOTO =>
                CircuitStatusView?.GroupBy(item => item.PanelName)
                    .ToDictionary(panelGroup => panelGroup.Key, panelGroup => panelGroup.Count(o => o.LockoutTagOut.LockoutTagOutValue == "On")),
            DashboardTab.ForcedOn =>
                CircuitStatusView?.GroupBy(item => item.PanelName)
                    .ToDictionary(panelGroup => panelGroup.Key,
                        panelGroup => panelGroup.Count(o => o.PowerState.PowerStateValue.StartsWith("Forced On"))),
            _ => ActiveEntriesPerPanel
        } ?? new Dictionary<string, int>();
    }

    /// <summary>
    /// Each filter list matches any of its values, and the lists combine with AND. Example: panels
    /// ["A"] and locations ["North"] keep only rows on panel A whose location is North.
    /// </summary>
    public void SortAndFilterData((DashboardStateFilters filters, List<string> locations, List<string> panels,
        List<EmbryxAlarmType> alarmTypes) filters)
    {
        CurrentFilters = filters;
        // Rows are rebuilt from the service every time, so loosening a filter brings back rows
        // that an earlier, stricter filter removed; a tab without a source reuses the current
        // rows.
        var dashboardViewItems = SelectedTab switch
        {
            DashboardTab.Alarms => DashboardHelper.PopulateDashboardViewItem(AlarmViewItems),
            DashboardTab.LOTO or DashboardTab.ForcedOn => DashboardHelper.PopulateDashboardViewItem(CircuitStatusView),
            _ => TableEntries
        };

        if (CurrentFilters.Panels.Count > 0)
        {
            dashboardViewItems =
                dashboardViewItems.Where(x => CurrentFilters.Panels.Contains(x.PanelName)).ToList();
        }

        if (CurrentFilters.Locations.Count > 0)
        {
            dashboardViewItems =
                dashboardViewItems.Where(x => CurrentFilters.Locations.Contains(x.LocationName)).ToList();
        }

        if (CurrentFilters.AlarmTypes.Count > 0)
        {
            dashboardViewItems =
                dashboardViewItems.Where(x => CurrentFilters.AlarmTypes.Contains(x.AlarmType)).ToList();
        }

        // Only the flags of the selected tab are checked. When both flags of a pair are set, the
        // first one wins, for example Ack over Unack. Unack keeps every state except Acknowledged.
        switch (SelectedTab)
        {
            case DashboardTab.Alarms:
            {
                if (CurrentFilters.Filter.HasFlag(DashboardStateFilters.Ack))
                {
                    dashboardViewItems =
                        dashboardViewItems.Where(x => x.AlarmState == EmbryxAlarmState.Acknowledged).ToList();
                }
                else if (CurrentFilters.Filter.HasFlag(DashboardStateFilters.Unack))
                {
                    dashboardViewItems =
                        dashboardViewItems.Where(x => x.AlarmState != EmbryxAlarmState.Acknowledged).ToList();
                }

                break;
            }
            case DashboardTab.LOTO:
            {
                if (CurrentFilters.Filter.HasFlag(DashboardStateFilters.LotoOn))
                {
                    dashboardViewItems =
                        dashboardViewItems.Where(x => x.LockoutTagOutValue == "On").ToList();
                }
                else if (CurrentFilters.Filter.HasFlag(DashboardStateFilters.LotoOff))
                {
                    dashboardViewItems =
                        dashboardViewItems.Where(x => x.LockoutTagOutValue == "Off").ToList();
                }

                break;
            }
            case DashboardTab.ForcedOn:
            {
                if (CurrentFilters.Filter.HasFlag(DashboardStateFilters.ForcedOn))
                {
                    dashboardViewItems =
                        dashboardViewItems.Where(x => x.PowerStateValue.StartsWith("Forced On")).ToList();
                }
                else if (CurrentFilters.Filter.HasFlag(DashboardStateFilters.NotForced))
                {
                    dashboardViewItems =
                        dashboardViewItems.Where(x => !x.PowerStateValue.StartsWith("Forced On")).ToList();
                }

                break;
            }
        }


        // Copies the filtered rows, sorts them, asks for a render and then saves the filter, sort
        // and page size.
        TableEntries = [..dashboardViewItems];
        SortData();

        StateHasChanged();

        UpdateCache();
    }

    /// <summary>
    /// Wraps the tuple in an anonymous object so the JSON has the named properties that
    /// DeserializeCurrentFilter reads back.
    /// </summary>
    private static string SerializeCurrentFilter(
        (DashboardStateFilters filters, List<string> locations, List<string> panels, List<EmbryxAlarmType>
            alarmTypes) currentFilter)
    {
        var item = new
        {
            stateFilters = currentFilter.filters,
            locations = currentFilter.locations,
            panels = currentFilter.panels,
            alarmTypes = currentFilter.alarmTypes
        };
        return JsonSerializer.Serialize(item);
    }

    /// <summary>
    /// A missing stateFilters gives None and a missing alarmTypes gives an empty list, but a
    /// missing locations or panels property throws. Any exception removes the saved settings and
    /// returns an empty filter.
    /// </summary>
    private
        (DashboardStateFilters filters, List<string> locations, List<string> panels, List<EmbryxAlarmType>
            alarmTypes)
        DeserializeCurrentFilter(
            string jsonString)
    {
        try
        {
            var root = JsonSerializer.Deserialize<JsonElement>(jsonString);

            // Extract stateFilters
            var stateFilters = root.TryGetProperty("stateFilters", out var stateFiltersElement)
                ? (DashboardStateFilters)stateFiltersElement.GetInt32()
                : DashboardStateFilters.None;

            // Extract locations
            var locations = root.GetProperty("locations").EnumerateArray().Select(element => element.GetString())
                .ToList();

            // Extract panels
            var panels = root.GetProperty("panels").EnumerateArray().Select(element => element.GetString()).ToList();

            // Extract alarmTypes
            var alarmTypes = new List<EmbryxAlarmType>();
            // Alarm types stored as numbers are read back by value; a string element is read back by
            // name with TryParse, and a name that is not known adds the enum's default value.
            if (root.TryGetProperty("alarmTypes", out var alarmTypesElement))
            {
                // Numbers are cast back by value. A string element is parsed by name, and a name
                // that does not parse adds the enum's default value.
                foreach (var element in alarmTypesElement.EnumerateArray())
                {
                    if (element.ValueKind == JsonValueKind.Number)
                    {
                        alarmTypes.Add((EmbryxAlarmType)element.GetInt32());
                        continue;
                    }

                    Enum.TryParse(element.GetString(), out EmbryxAlarmType alarmType);
                    alarmTypes.Add(alarmType);
                }
            }

            return (stateFilters, locations, panels, alarmTypes);
        }
        catch (Exception)
        {
            LocalStorage.RemoveItemAsync(nameof(AlarmsDashboardCache));
        }

        return (0, [], [], []);
    }

    /// <summary>
    /// Shows the spinning icon and renders before the export, then restores the icon and the flag
    /// once the export finishes.
    /// </summary>
    protected async Task DownloadCsv()
    {
        if (isDownloadingCSV)
        {
            return;
        }

        icon = "mdi-reload mdi-spin";
        isDownloadingCSV = true;
        StateHasChanged();

        // The export is queued from a thread-pool task, and InvokeAsync brings it back to the
        // component's context, where the JavaScript call runs.
        await Task.Run(async () => { await InvokeAsync(async () => { await ExportToCsv(); }); });

        icon = "mdi-download";
        isDownloadingCSV = false;
        StateHasChanged();
    }

    /// <summary>
    /// Exports every filtered and sorted row in TableEntries, not only the current page, as UTF-8
    /// CSV passed to the page's largeDownloadAsFile script function.
    /// </summary>
    private async Task ExportToCsv()
    {
        await JsRuntime.InvokeAsync<object>("largeDownloadAsFile", "AlarmsDashboard.csv",
            new UTF8Encoding().GetBytes(TableEntries.ToArray().ToCsv()));
    }

    /// <summary>
    /// Detaches the three handlers attached in OnAfterRender, so the service no longer calls into a
    /// disposed page.
    /// </summary>
    public void Dispose()
    {
        AlarmsDashboardService.AlarmUpdated -= AlarmUpdate;
        AlarmsDashboardService.SettingUpdated -= SettingUpdate;
        AlarmsDashboardService.ReadingUpdated -= ReadingUpdate;
    }
}
