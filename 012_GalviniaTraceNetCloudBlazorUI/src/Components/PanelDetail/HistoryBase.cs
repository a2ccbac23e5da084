/*
 * Shows history charts for temperature, current and ground current for one circuit. On
 * initialisation it subscribes to the history service's CircuitUpdated event and to navigation
 * changes; a navigation whose first path segment is "panel" starts the service timer, and any
 * other segment stops it. After the first render, LoadData builds three chart objects from the
 * alarm and trip thresholds on CircuitHistoryService.Circuit and hands them to
 * HistoryCharts.Reload. A CircuitUpdated event reloads the charts without the loading overlay.
 * Dispose removes both subscriptions.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Galvinia.TraceNetCloud.BlazorUI.Components.Shared;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.Models;
using System;
using System.Threading.Tasks;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.PanelDetail;

public class HistoryBase : ComponentBase
{
    [Parameter] public Guid CircuitId { get; set; }

    [Parameter] public bool Selected { get; set; }

    [Inject] protected ICircuitHistoryService CircuitHistoryService { get; set; }

    [Inject] protected MatBlazor.IMatToaster Toaster { get; set; }

    [Inject] protected IJSRuntime JsRuntime { get; set; }

    [Inject] protected IWebConsoleLogger WebConsoleLogger { get; set; }

    [Inject] protected NavigationManager NavigationManager { get; set; }

    protected string ErrorMessage { get; set; }

    /// <summary>
    /// Starts as Loading so the overlay shows until the first load finishes.
    /// </summary>
    protected LoadingStatus LoadingStatus { get; set; } = LoadingStatus.Loading;


    protected DateRange DateRange { get; set; } = DateRange.Day;

    protected HistoryChartObject CurrentChartObject { get; set; } = new HistoryChartObject { Id = "current-chart" };

    protected HistoryChartObject TemperatureChartObject { get; set; } = new HistoryChartObject
        { Id = "temperature-chart" };

    protected HistoryChartObject GroundCurrentChartObject { get; set; } = new HistoryChartObject
        { Id = "ground-current-chart" };

    /// <summary>
    /// LoadData does nothing while this is null.
    /// </summary>
    protected HistoryCharts HistoryCharts { get; set; }

    protected override void OnInitialized()
    {
        CircuitHistoryService.CircuitUpdated += OnCircuitUpdated;
        NavigationManager.LocationChanged += OnLocationChanged;
    }

    private void OnLocationChanged(object sender, Microsoft.AspNetCore.Components.Routing.LocationChangedEventArgs e)
    {
        var parts = e.Location.Split('/');
        var currentActiveComponent = parts[3];

        // The match ignores case, so "Panel" also starts the timers.
        if (currentActiveComponent.Equals("panel", StringComparison.InvariantCultureIgnoreCase))
        {
            StartTimers();
        }
        else
        {
            StopTimers();
        }
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Runs on a background task; UpdateStartDate re-renders through InvokeAsync, so the task
        // is free to leave the renderer's context.
        if (firstRender) Task.Run(() => UpdateStartDate(DateRange));
    }

    private void StartTimers()
    {
        CircuitHistoryService.StartTimer();
    }

    private void StopTimers()
    {
        CircuitHistoryService.StopTimer();
    }

    protected override async Task OnParametersSetAsync()
    {
        // When the service has no circuit, the left side is null, the comparison is false, and
        // execution continues.
        if (CircuitHistoryService.Circuit?.CircuitId == CircuitId) return;


        LoadingStatus = LoadingStatus.Loading;
        // InvokeAsync marshals StateHasChanged onto the renderer's context, so the Loading state
        // is drawn before the status moves on.
        await InvokeAsync(StateHasChanged);

        try
        {
            LoadingStatus = LoadingStatus.Loaded;
        }
        catch (Exception e)
        {
            ErrorMessage = e.Message;
            LoadingStatus = LoadingStatus.Failed;
        }
    }

    protected async Task UpdateStartDate(DateRange range)
    {
        // The status is set to Loading and rendered before the range is stored, and the finally
        // block renders again on both success and failure.
        LoadingStatus = LoadingStatus.Loading;
        await InvokeAsync(StateHasChanged);

        try
        {
            DateRange = range;

            LoadingStatus = LoadingStatus.Loaded;
        }
        catch (Exception e)
        {
            ErrorMessage = e.Message;
            LoadingStatus = LoadingStatus.Failed;
        }
        finally
        {
            await InvokeAsync(StateHasChanged);
        }
    }


    private void OnCircuitUpdated()
    {
        // Passes true so that updates pushed by the service refresh the charts without covering
        // them with the loading overlay.
        Task.Run(() => LoadData(true));
    }

    protected void ReloadData()
    {
        Task.Run(async () => await LoadData());
    }

    /// <summary>
    /// Blazor calls both OnAfterRender and OnAfterRenderAsync, so the first render starts both the
    /// chart load and UpdateStartDate.
    /// </summary>
    protected override void OnAfterRender(bool firstRender)
    {
        if (firstRender)
            ReloadData();
    }

    protected Task LoadData()
    {
        return LoadData(false);
    }

    protected async Task LoadData(bool suppressLoadingOverlay)
    {
        // Returning here leaves LoadingStatus unchanged.
        if (HistoryCharts == null)
            return;

        if (!suppressLoadingOverlay)
        {
            LoadingStatus = LoadingStatus.Loading;
            await InvokeAsync(StateHasChanged);
        }

        try
        {
            SetTemperatureChartObject();
            SetCurrentChartObject();
            SetGroundCurrentChartObject();

            await HistoryCharts.Reload(TemperatureChartObject, CurrentChartObject, GroundCurrentChartObject);
            LoadingStatus = LoadingStatus.Loaded;
        }
        catch (Exception e)
        {
            ErrorMessage = e.Message;
            LoadingStatus = LoadingStatus.Failed;
        }
        finally
        {
            // Re-renders after success and after failure alike, so the Loaded or Failed state
            // always reaches the screen.
            await InvokeAsync(StateHasChanged);
        }
    }

    private void SetTemperatureChartObject()
    {
        // An empty threshold becomes null rather than 0. For example, HighTemperatureAlarm "85"
        // gives High 85.0, an empty LowTemperatureAlarm gives Low null, and unit "C" gives the
        // title "Temperature(C)".
        TemperatureChartObject = new HistoryChartObject
        {
            High = string.IsNullOrEmpty(CircuitHistoryService.Circuit.HighTemperatureAlarm.Value)
                ? null
                : Convert.ToDouble(CircuitHistoryService.Circuit.HighTemperatureAlarm.Value),
            Low = string.IsNullOrEmpty(CircuitHistoryService.Circuit.LowTemperatureAlarm.Value)
                ? null
                : Convert.ToDouble(CircuitHistoryService.Circuit.LowTemperatureAlarm.Value),
            Trip = string.IsNullOrEmpty(CircuitHistoryService.Circuit.HighTemperatureTrip.Value)
                ? null
                : Convert.ToDouble(CircuitHistoryService.Circuit.HighTemperatureTrip.Value),
            Title = string.IsNullOrEmpty(CircuitHistoryService.Circuit.Temperature.Unit)
                ? "Temperature"
                : "Temperature(" + CircuitHistoryService.Circuit.Temperature.Unit + ")"
        };
    }

    private void SetCurrentChartObject()
    {
        CurrentChartObject = new HistoryChartObject
        {
            High = string.IsNullOrEmpty(CircuitHistoryService.Circuit.HighCurrentAlarm.Value)
                ? null
                : Convert.ToDouble(CircuitHistoryService.Circuit.HighCurrentAlarm.Value),
            Low = string.IsNullOrEmpty(CircuitHistoryService.Circuit.LowCurrentAlarm.Value)
                ? null
                : Convert.ToDouble(CircuitHistoryService.Circuit.LowCurrentAlarm.Value),
            Trip = string.IsNullOrEmpty(CircuitHistoryService.Circuit.HighCurrentTrip.Value)
                ? null
                : Convert.ToDouble(CircuitHistoryService.Circuit.HighCurrentTrip.Value),
            Title = string.IsNullOrEmpty(CircuitHistoryService.Circuit.Current.Unit)
                ? "Current"
                : "Current(" + CircuitHistoryService.Circuit.Current.Unit + ")"
        };
    }

    private void SetGroundCurrentChartObject()
    {
        // Ground current sets no Low, so Low keeps the default value of HistoryChartObject.
        GroundCurrentChartObject = new HistoryChartObject
        {
            High = string.IsNullOrEmpty(CircuitHistoryService.Circuit.HighGroundCurrentAlarm.Value)
                ? null
                : Convert.ToDouble(CircuitHistoryService.Circuit.HighGroundCurrentAlarm.Value),
            Trip = string.IsNullOrEmpty(CircuitHistoryService.Circuit.HighGroundCurrentTrip.Value)
                ? null
                : Convert.ToDouble(CircuitHistoryService.Circuit.HighGroundCurrentTrip.Value),
            Title = string.IsNullOrEmpty(CircuitHistoryService.Circuit.GroundCurrent.Unit)
                ? "Ground Current"
                : "Ground Current(" + CircuitHistoryService.Circuit.GroundCurrent.Unit + ")"
        };
    }

    public async void ExportHistory()
    {
    }

    #region Dispose

    public void Dispose()
    {
        // Detaches the same two handlers that OnInitialized attached.
        CircuitHistoryService.CircuitUpdated -= OnCircuitUpdated;
        NavigationManager.LocationChanged -= OnLocationChanged;
    }

    #endregion
}
