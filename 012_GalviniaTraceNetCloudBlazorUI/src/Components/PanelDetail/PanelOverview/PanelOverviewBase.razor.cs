/*
 * Base class for a Blazor panel overview: it loads one panel's details through the panel detail
 * service, picks the selected circuit, and keeps a panel-wide alarm state that it recomputes
 * whenever the service reports a circuit update. On navigation it starts the service's timers when
 * the first path segment is "panel" and stops them otherwise. OnInitializedAsync loads data before
 * it subscribes to both events, and Dispose removes both handlers.
 */
using Blazor.ModalDialog;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;
using Galvinia.TraceNetCloud.BlazorUI.Helper;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.Models;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Views;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.PanelDetail.PanelOverview;

public class PanelOverviewBase : ComponentBase, IDisposable
{
    [Inject]
    protected IModalDialogService ModalDialog { get; set; } = null!;

    [Inject]
    protected IPanelDetailService PanelDetailService { get; set; } = null!;

    [Inject]
    protected NavigationManager NavigationManager { get; set; } = null!;


    [Parameter]
    public Guid PanelId { get; set; }

    /// <summary>
    /// Guid.Empty means no circuit was requested, so LoadData selects the first of the service's
    /// sorted circuits instead.
    /// </summary>
    [Parameter]
    public Guid SelectedCircuitId { get; set; }
    public LoadingStatus LoadingStatus { get; set; } = LoadingStatus.NotLoaded;
    public NavigationOption SelectedView { get; set; }

    public string PanelOverviewFilter { get; set; } = String.Empty;

    public EmbryxAlarmState PanelOverviewAlarmState { get; set; }

    public string? ErrorMessage { get; set; }

    public string PanelName { get; set; } = null!;

    public PanelOverviewSortOption SortOption { get; set; }

    protected PanelOverviewListView PanelOverviewListView { get; set; } = null!;

    protected override async Task OnInitializedAsync()
    {
        await LoadData();

        PanelDetailService.CircuitUpdated += UpdateAlarmState;

        NavigationManager.LocationChanged += OnLocationChanged;
    }

    private void OnLocationChanged(object? sender, LocationChangedEventArgs e)
    {
        if (e.Location.Split('/')[3].Equals("panel", StringComparison.InvariantCultureIgnoreCase) is true)
            StartTimers();
        else
            StopTimers();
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
        // The list view's Load runs only once, after the first render, rather than on every
        // re-render.
        if (firstRender is true)
        {
            await this.PanelOverviewListView.Load();
        }
    }

    private async Task LoadData()
    {
        // The error is cleared and the status is set to Loading and rendered before the awaited
        // service call, so a reload shows progress.
        ErrorMessage = String.Empty;
        LoadingStatus = LoadingStatus.Loading;
        await InvokeAsync(StateHasChanged);

        try
        {
            await PanelDetailService.SetPanelDetail(PanelId);

            if (SelectedCircuitId == Guid.Empty)
            {
                // First throws if the panel has no circuits; the catch below then turns that into
                // a Failed status with the exception message.
                SelectedCircuitId = PanelDetailService.SortedCircuits.First().CircuitId;
            }
            PanelDetailService.SetSelectedCircuit(SelectedCircuitId);

            PanelName = PanelDetailService.PanelName;

            await UpdateAlarmState();

            LoadingStatus = LoadingStatus.Loaded;
        }
        catch (Exception ex)
        {
            ErrorMessage = ex.Message;
            LoadingStatus = LoadingStatus.Failed;
        }
        finally
        {
            // Runs on success and failure, so the final Loaded or Failed status is always
            // rendered.
            await InvokeAsync(StateHasChanged);
        }
    }

    public void OnPanelOverviewFilterChanged(string filter)
    {
        PanelOverviewFilter = filter;

        // Re-rendering is queued through InvokeAsync without awaiting it, so the filter setter
        // returns immediately.
        Task.Run(async () =>
        {
            await InvokeAsync(StateHasChanged);
        });
    }

    protected void SelectFirstOfFilteredCircuitsList(PanelOverviewSortOption option)
    {
        // The sort option is stored even when there are no circuits, so the chosen sort is kept
        // while nothing is selected.
        SortOption = option;

        if (!PanelDetailService.SortedCircuits.Any())
            return;

        Guid circuitId;

        switch (option)
        {
            case PanelOverviewSortOption.Alarms:
                {
                    // Orders circuits by how many of their alarms resolve to AlarmCode0, then
                    // Alarm, then Warning, each descending, with name as the tie-break. For
                    // example, a circuit with one AlarmCode0 ranks above a circuit with five Alarm
                    // states.
                    circuitId = PanelDetailService.SortedCircuits
                        .OrderByDescending(c => c.Alarms.Values.Count(a => LiveAlarmHelper.GetHighestAlarmState(c, a).State == EmbryxAlarmState.AlarmCode0))
                        .ThenByDescending(c => c.Alarms.Values.Count(a => LiveAlarmHelper.GetHighestAlarmState(c, a).State == EmbryxAlarmState.Alarm))
                        .ThenByDescending(c => c.Alarms.Values.Count(a => LiveAlarmHelper.GetHighestAlarmState(c, a).State == EmbryxAlarmState.Warning))
                        .ThenBy(c => c.CircuitName)
                        .ToList().First().CircuitId;
                    break;
                }
            case PanelOverviewSortOption.ProcessTag:
                {
                    // Descending on "has a tag" puts tagged circuits (true) before untagged ones,
                    // then sorts by tag and then by name.
                    circuitId = PanelDetailService.SortedCircuits
                        .OrderByDescending(c => !String.IsNullOrEmpty(c.ProcessTag))
                        .ThenBy(c => c.ProcessTag)
                        .ThenBy(c => c.CircuitName)
                        .ToList().First().CircuitId;
                    break;
                }
            case PanelOverviewSortOption.CircuitNumber:
                {
                    circuitId = PanelDetailService.SortedCircuits
                        .OrderBy(c => c.CircuitNumber)
                        .ToList().First().CircuitId;
                    break;
                }
            case PanelOverviewSortOption.All:
            default:
                {
                    circuitId = PanelDetailService.SortedCircuits.First().CircuitId;
                    break;
                }
        }
        PanelDetailService.ChangeSelectedCircuit(circuitId);
    }


    /// <summary>
    /// The parameter matches the CircuitUpdated event signature but is not used; the state is
    /// recomputed from all sorted circuits on the renderer's context.
    /// </summary>
    private async Task UpdateAlarmState(CircuitDetailView? circuit = null)
    {
        await InvokeAsync(() =>
        {
            PanelOverviewAlarmState = AlarmHelper.GetPanelAlarmState(PanelDetailService.SortedCircuits);
            StateHasChanged();
        });
    }

    /// <summary>
    /// An async void wrapper that can be called without awaiting; LoadData catches its own
    /// exceptions and re-renders.
    /// </summary>
    protected async void ReloadData()
    {
        await LoadData();
    }


    public void Dispose()
    {
        // Removing both handlers stops the service and the navigation manager from calling into
        // this component after it is disposed.
        PanelDetailService.CircuitUpdated -= UpdateAlarmState;

        NavigationManager.LocationChanged -= OnLocationChanged;
    }
}
