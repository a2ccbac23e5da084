/*
 * Base for the circuit list in the panel overview, reading circuits from the panel detail
 * service's sorted list. On init it subscribes to four service events and to navigation, and it
 * starts the service timer. Circuit updates are pushed row by row to the JavaScript function
 * updatePanelOverviewListItem, and a refresh replays this for every circuit in sequence. Selection
 * lives in SelectedCircuitId, is sent to the service when a row is chosen here, and is updated and
 * scrolled into view when the service reports a change. Load flips the view to Loaded and picks up
 * the service's current selection.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Views;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.PanelDetail.PanelOverview;

public class PanelOverviewListViewBase : ComponentBase, IDisposable
{
    [Inject]
    protected IJSRuntime JsRuntime { get; set; } = null!;

    [Inject]
    protected IPanelDetailService PanelDetailService { get; set; } = null!;
    [Inject]
    protected IWebConsoleLogger WebConsoleLogger { get; set; } = null!;
    [Inject]
    protected ILogHelper LogHelper { get; set; } = null!;
    [Inject]
    protected NavigationManager NavigationManager { get; set; } = null!;

    [Parameter]
    public LoadingStatus LoadingStatus { get; set; } = LoadingStatus.Loading;
    [Parameter]
    public Action ReloadData { get; set; } = null!;
    [Parameter]
    public string? ErrorMessage { get; set; }
    [Parameter]
    public string PanelOverviewFilter { get; set; } = string.Empty;

    [Parameter]
    public PanelOverviewSortOption SortOption { get; set; }

    /// <summary>
    /// Guid.Empty means nothing is selected, and ScrollCircuitIntoView then does nothing.
    /// </summary>
    public Guid SelectedCircuitId { get; set; } = Guid.Empty;

    /// <summary>
    /// When the service has no sorted list, each access returns a fresh empty list.
    /// </summary>
    public List<CircuitDetailView> Circuits => PanelDetailService.SortedCircuits ?? new();

    protected override void OnInitialized()
    {
        PanelDetailService.CircuitUpdated += UpdateCircuit;
        PanelDetailService.SelectedCircuitChanged += OnSelectedCircuitChange;
        PanelDetailService.AllCircuitsLoaded += OnAllCircuitsLoaded;
        PanelDetailService.RefreshView += RefreshCircuitView;

        NavigationManager.LocationChanged += OnLocationChanged;
        // The timer starts at init whatever the current route is; later navigation decides whether
        // it keeps running.
        StartTimers();
    }

    private void OnLocationChanged(object? sender, Microsoft.AspNetCore.Components.Routing.LocationChangedEventArgs e)
    {
        if (e.Location.Split('/')[3].Equals("panel", StringComparison.InvariantCultureIgnoreCase))
        {
            StartTimers();
        }
        else
        {
            StopTimers();
        }
    }

    private void StartTimers()
    {
        PanelDetailService.StartTimer();
    }

    private void StopTimers()
    {
        PanelDetailService.StopTimer();
    }

    public async Task Load()
    {
        LoadingStatus = LoadingStatus.Loaded;
        // The selection is read from the service here so the list highlights whatever was chosen
        // before loading finished.
        SelectedCircuitId = PanelDetailService.SelectedCircuitId;
        await InvokeAsync(StateHasChanged);
    }

    protected void OnAllCircuitsLoaded()
    {
        // ScrollCircuitIntoView calls StateHasChanged through InvokeAsync, so running it on a
        // thread-pool thread is allowed.
        _ = Task.Run(ScrollCircuitIntoView); // Run in background without awaiting
    }

    /// <summary>
    /// Returns true for rows to hide. Matching is case-insensitive substring search: under Alarms,
    /// a row stays visible if any alarm type or highest-state name contains the filter; under
    /// ProcessTag, the tag must exist and contain it; otherwise the circuit name must contain it.
    /// For example, filter "pump" keeps "Main Pump 2" under the default option. An empty filter
    /// matches everything, except that rows without alarms or without a process tag stay hidden
    /// under those two options.
    /// </summary>
    protected bool IsPanelOverviewListItemHidden(CircuitDetailView? circuit)
    {
        if (circuit is null)
            return true;

        return SortOption switch
        {
            PanelOverviewSortOption.Alarms => !circuit.Alarms.Select(a => (type: a.Key, state: Helper.LiveAlarmHelper.GetHighestAlarmState(circuit, a.Value).State))
                                                             .Any(a => a.state.ToString().ToLower().Contains(PanelOverviewFilter.ToLower()) || a.type.ToLower().Contains(PanelOverviewFilter.ToLower())),
            PanelOverviewSortOption.ProcessTag => circuit.ProcessTag is null || !circuit.ProcessTag.ToLower().Contains(PanelOverviewFilter.ToLower()),
            _ => !circuit.CircuitName.ToLower().Contains(PanelOverviewFilter.ToLower())
        };
    }

    private async Task UpdateCircuit(CircuitDetailView updatedCircuit)
    {
        await UpdateCircuitAsync(updatedCircuit);
    }

    private async Task UpdateCircuitAsync(CircuitDetailView updatedCircuit)
    {
        try
        {
            await WebConsoleLogger.LogAsync        (("Panel Overview", updatedCircuit));

            var circuitListItem = new CircuitListItem(updatedCircuit);
            // As in the row component, a lockout value of "true" or "on" drops all alarms before
            // they are sent.
            var alarms = updatedCircuit.Alarms.Where(a => !"true".Equals(updatedCircuit?.LockoutTagOut?.Value, StringComparison.InvariantCultureIgnoreCase) 
                                                        && !"on".Equals(updatedCircuit?.LockoutTagOut?.Value, StringComparison.InvariantCultureIgnoreCase))
                .Select(a => (type: a.Key, state: Helper.LiveAlarmHelper.GetHighestAlarmState(updatedCircuit, a.Value).State));
            var circuitAlarmListItems = alarms.OrderByDescending(a => a.state).Select(a => (a.type, a.state.ToString()));
            await JsRuntime.InvokeVoidAsync("updatePanelOverviewListItem", circuitListItem, updatedCircuit.ControllerType.ToString(), circuitAlarmListItems, null);
            await InvokeAsync(StateHasChanged);
        }
        catch (TaskCanceledException)
        {
            // Ignore the exception, the task was cancelled.
        }
        catch (Exception ex)
        {
            // Failures other than cancellation are logged and swallowed, so one bad update never
            // stops later ones.
            LogHelper.LogException(ex.Message, ex);
        }
    }

    /// <summary>
    /// Updates are awaited one at a time, giving one script call and one re-render per circuit in
    /// sorted order.
    /// </summary>
    private async Task RefreshCircuitView()
    {
        foreach (var circuit in Circuits)
        {
            await UpdateCircuitAsync(circuit);
        }
    }

    private async void OnSelectedCircuitChange(Guid circuitId)
    {
        // ChangeSelectedCircuit sets SelectedCircuitId before telling the service, so if the
        // service echoes that same id back, this check skips a second scroll.
        if (SelectedCircuitId != circuitId)
        {
            SelectedCircuitId = circuitId;
            try
            {
                await ScrollCircuitIntoView();
            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex.Message, ex);
            }
        }
    }

    protected async Task ChangeSelectedCircuit(CircuitDetailView circuit)
    {
        // The local id is set first so the highlight does not wait for the service round trip.
        SelectedCircuitId = circuit.CircuitId;
        PanelDetailService.ChangeSelectedCircuit(circuit.CircuitId);
    }

    private async Task ScrollCircuitIntoView()
    {
        if (Guid.Empty == SelectedCircuitId)
            return;

        var finalCircuitId = SelectedCircuitId;
        // The index is taken in sorted order, the same order used for rendering.
        var circuitIndex = Circuits.IndexOf(Circuits.First(c => c.CircuitId == SelectedCircuitId));

        if (circuitIndex > 0)
        {
            // Scrolling targets the row above the selected one, leaving one row of context: with
            // the selection at index 4, the element for index 3 is scrolled to; at index 0 the
            // selected row itself is used.
            finalCircuitId = Circuits[circuitIndex - 1].CircuitId;
        }

        await JsRuntime.InvokeVoidAsync("scrollCircuitIntoView", $"circuit-{finalCircuitId}-container");
        await InvokeAsync(StateHasChanged);
    }

    private async Task ScrollToTop()
    {
        // Scrolls the element with id "circuit-list" back to its top through the script.
        await JsRuntime.InvokeVoidAsync("scrollToTop", "circuit-list");
    }

    public void Dispose()
    {
        // Every handler added in OnInitialized is removed here; without this, service and
        // navigation events would keep calling into a disposed component.
        PanelDetailService.CircuitUpdated -= UpdateCircuit;
        PanelDetailService.SelectedCircuitChanged -= OnSelectedCircuitChange;
        PanelDetailService.AllCircuitsLoaded -= OnAllCircuitsLoaded;
        PanelDetailService.RefreshView -= RefreshCircuitView;
        NavigationManager.LocationChanged -= OnLocationChanged;
    }
}
