/*
 * Passes user actions from a circuit overview up to its parent: LoadData runs the parent-supplied
 * ReloadData delegate, and ChangeSelectedCircuit raises SelectedCircuitChanged with the chosen
 * circuit id. The component only receives the list, selection, status and error as parameters.
 */
using System;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Views;
using Microsoft.AspNetCore.Components;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.PanelDetail;

public class GuiPanelOverviewBase : ComponentBase
{

    [Parameter] public LoadingStatus LoadingStatus { get; set; } = new LoadingStatus();

    [Parameter] public EventCallback<Guid> SelectedCircuitChanged { get; set; }

    [Parameter] public List<CircuitDetailView> Circuits { get; set; } = new List<CircuitDetailView>();
    [Parameter] public CircuitDetailView SelectedCircuit { get; set; } = new CircuitDetailView();

    [Parameter] public Action ReloadData { get; set; }

    [Parameter] public string ErrorMessage { get; set; }

    protected void LoadData()
    {
        // ReloadData has no default, so the parent must supply it before LoadData runs.
        ReloadData();
    }

    protected void ChangeSelectedCircuit(Guid circuitId)
    {
        SelectedCircuitChanged.InvokeAsync(circuitId);
    }
}
