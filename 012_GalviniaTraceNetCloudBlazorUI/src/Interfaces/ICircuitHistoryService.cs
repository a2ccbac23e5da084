/*
 * Holds one or more circuit views and two reading lists named for temperature and current, each
 * matched to a Set method taking circuits and a start-to-end time window.
 */
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Views;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Readings.Views;

namespace Galvinia.TraceNetCloud.BlazorUI.Interfaces;

public interface ICircuitHistoryService : IDataService
{
    CircuitDetailView Circuit { get; set; }
    List<CircuitDetailView> Circuits { get; set; }
    List<CircuitReadingsView> TempCircuitDetailView { get; set; }
    List<CircuitReadingsView> CurrentCircuitDetailView { get; set; }
    Action CircuitUpdated { get; set; }
    /// <summary>
    /// Takes a list of circuit ids despite the singular parameter name; the RTD index list is its
    /// only extra argument over the current-readings call.
    /// </summary>
    Task SetTemperatureCircuitReadings(List<Guid> circuit, DateTimeOffset startTime, DateTimeOffset endTime, List<int> RTDs);

    Task SetCurrentCircuitReadings(List<Guid> circuit, DateTimeOffset startTime, DateTimeOffset endTime);
}
