/*
 * Tracks the focus-mode settings and the on/off state for one circuit panel, and reports changes
 * to the parent through callbacks. On each parameter set the component looks up the circuit whose
 * id matches DeviceId in the panel service's sorted list. Toggling writes the new state onto that
 * circuit, when one was found, and then passes the shared FocusModeParameters to
 * OnToggleFocusMode.
 */
using System.Linq;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Views;
using Galvinia.Util;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;
using System;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.PanelDetail;

public class FocusModeSectionBase : ComponentBase
{
    public CircuitDetailView Circuit { get; set; } = new CircuitDetailView();
    /// <summary>
    /// Getter-only and built once, so every toggle passes the same instance, holding whatever
    /// UpdateFocusModeParameters last wrote.
    /// </summary>
    public FocusModeParameters FocusModeParameters { get; } = new FocusModeParameters(30, 61);
    public bool isToggled;

    [Inject] protected IPanelDetailService PanelDetailService { get; set; }
    [Inject] public IJSRuntime JsRuntime { get; set; }
    [Inject] protected MatBlazor.IMatToaster Toaster { get; set; }

    [Parameter] public EventCallback<FocusModeParameters> OnToggleFocusMode { get; set; }

    [Parameter] public EventCallback OnFocusModeOneShot { get; set; }

    [Parameter] public Guid DeviceId { get; set; }

    protected override void OnParametersSet()
    {
        // Null when no circuit in SortedCircuits has this DeviceId; ToggleFocusMode then skips
        // setting Circuit.FocusModeActive.
        Circuit = PanelDetailService.SortedCircuits.FirstOrDefault(x => x.CircuitId == DeviceId);
    }

    protected async void OneShotFocusMode()
    {
        await OnFocusModeOneShot.InvokeAsync();
    }

    public async void UpdateFocusModeParameters(int param, string comp)
    {
        // The comparisons are exact and case-sensitive; any other comp value changes nothing but
        // still triggers a re-render.
        if (comp == "interval") FocusModeParameters.IntervalSeconds = param;
        if (comp == "timeout") FocusModeParameters.TimeoutSeconds = param;

        StateHasChanged();
    }

    protected async void ToggleFocusMode(bool toggled)
    {
        // The flag is stored before the callback fires, so the parent sees the new state during
        // the callback.
        isToggled = toggled;

        if (Circuit != null) Circuit.FocusModeActive = isToggled;
        await OnToggleFocusMode.InvokeAsync(FocusModeParameters);
    }
}
