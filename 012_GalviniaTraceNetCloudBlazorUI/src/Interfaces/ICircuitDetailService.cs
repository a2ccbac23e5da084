/*
 * Holds the current circuit view; SetCircuit loads one by id and reports success as a bool.
 */
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Views;

namespace Galvinia.TraceNetCloud.BlazorUI.Interfaces;

public interface ICircuitDetailService : IDataService
{
    CircuitDetailView Circuit { get; set; }
    Func<CircuitDetailView, Task> CircuitUpdated { get; set; }
    Task<bool> SetCircuit(Guid circuitId);
}
