/*
 * Fetches a device's latest circuit readings and exposes a string-argument callback for reading
 * updates.
 */
using Galvinia.TraceNetCloud.Query.QueryHandlers.Readings.Models;

namespace Galvinia.TraceNetCloud.BlazorUI.Interfaces;

public interface IReadingsService : IDataService
{
    Task<List<CircuitReadingObject>> GetLatestCircuitReadings(Guid deviceId);

    Action<string> ReadingUpdated { get; set; }
}
