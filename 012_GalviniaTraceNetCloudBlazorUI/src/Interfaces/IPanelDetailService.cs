/*
 * Panel detail state for one current panel. SetPanelDetail loads it by id, giving its name and
 * sorted circuit list. MarkCircuitAsLoaded pairs with the AllCircuitsLoaded signal. The selected
 * circuit changes by id or by NavigationOption and is reported through SelectedCircuitChanged.
 */
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Views;

namespace Galvinia.TraceNetCloud.BlazorUI.Interfaces;

public interface IPanelDetailService : IDataService
{
    string PanelName { get; }
    List<CircuitDetailView> SortedCircuits { get; }
    Guid SelectedCircuitId { get; set; }
    Guid CurrentPanelId { get; }

    Func<CircuitDetailView, Task> CircuitUpdated { get; set; }
    Action<Guid> SelectedCircuitChanged { get; set; }
    Action AllCircuitsLoaded { get; set; }
    Func<Task> RefreshView { get; set; }

    Task SetPanelDetail(Guid panelId);
    void MarkCircuitAsLoaded(Guid circuitId);
    void SetSelectedCircuit(Guid circuitId);

    void ChangeSelectedCircuit(Guid circuitId);
    void ChangeSelectedCircuit(NavigationOption item);
}
