/*
 * Base for one circuit row in the panel overview. On init it subscribes to navigation and
 * focus-mode-stop events, and it flags the circuit as in focus mode when its id is among the
 * manager's active ones. After the first render it sends the circuit and its alarm states, highest
 * first, to the JavaScript function updatePanelOverviewListItem, then marks the circuit as loaded
 * in the panel detail service. Dispose removes both subscriptions.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Views;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.PanelDetail.PanelOverview;

public class PanelOverviewListItemBase : ComponentBase, IDisposable
{
    [Inject] protected IJSRuntime JSRuntime { get; set; } = null!;
    [Inject] protected IPanelDetailService PanelDetailService { get; set; } = null!;
    [Inject] protected IWebConsoleLogger ConsoleLogger { get; set; } = null!;
    [Inject] protected NavigationManager NavigationManager { get; set; } = null!;
    [Inject] protected IFocusModeManager FocusModeManager { get; set; } = null!;

    [Parameter] public CircuitDetailView Circuit { get; set; } = null!;
    [Parameter] public bool IsSelectedCircuit { get; set; }
    [Parameter] public string PanelOverviewFilter { get; set; } = string.Empty;

    protected override void OnInitialized()
    {
        NavigationManager.LocationChanged += OnLocationChanged;
        FocusModeManager.StopFocusModeUpdate += StopFocusModeUpdate;

        foreach (var activeFocusMode in FocusModeManager.ActiveFocusModes)
        {
            if (Circuit.CircuitId == activeFocusMode)
            {
                Circuit.FocusModeActive = true;
            }
        }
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

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            await CreatePanelOverviewItem();
        }
    }

    protected async Task CreatePanelOverviewItem()
    {
        var circuitListItem = new CircuitListItem(Circuit);
        // If the lockout tag value is "true" or "on" in any casing, every alarm is filtered out,
        // so a locked-out circuit is sent with an empty alarm list; otherwise each alarm becomes
        // its key paired with the highest state from LiveAlarmHelper.
        var alarms = Circuit.Alarms.Where(a => !"true".Equals(Circuit?.LockoutTagOut?.Value, StringComparison.InvariantCultureIgnoreCase)
                                            && !"on".Equals(Circuit?.LockoutTagOut?.Value, StringComparison.InvariantCultureIgnoreCase))
            .Select(a => (type: a.Key, state: Helper.LiveAlarmHelper.GetHighestAlarmState(Circuit, a.Value).State));
        // Ordering is by the state's enum value, descending, before the state is turned into its
        // name for the script.
        var circuitAlarmListItems = alarms.OrderByDescending(a => a.state).Select(a => (a.type, a.state.ToString()));

        // If CircuitId is not set, we're done.
        if (Guid.Empty == Circuit.CircuitId)
            return;

        try
        {
            await JSRuntime.InvokeVoidAsync("updatePanelOverviewListItem", circuitListItem, Circuit.ControllerType.ToString(), circuitAlarmListItems, null);

            // This runs only after the script call returns, so a failed call is logged and leaves
            // the circuit unmarked in the service.
            PanelDetailService.MarkCircuitAsLoaded(Circuit.CircuitId);
        }
        catch (Exception ex)
        {
            await ConsoleLogger.LogAsync(ex);
        }
    }

    /// <summary>
    /// This is an event handler, so it is async void, and InvokeAsync moves StateHasChanged onto
    /// the component's dispatcher in case the event fires on another thread.
    /// </summary>
    public async void StopFocusModeUpdate(IFocusCircuit focusCircuit)
    {

        if (focusCircuit.CircuitId == Circuit.CircuitId)
        {
            Circuit.FocusModeActive = false;
            await InvokeAsync(StateHasChanged);
        }
    }

    public void Dispose()
    {
        NavigationManager.LocationChanged -= OnLocationChanged;
        FocusModeManager.StopFocusModeUpdate -= StopFocusModeUpdate;
    }
}
