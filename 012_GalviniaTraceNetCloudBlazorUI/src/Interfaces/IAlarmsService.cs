/*
 * Returns a device's latest alarms as concurrent maps keyed by string, then by byte, and exposes
 * an async per-alarm update callback.
 */
using System.Collections.Concurrent;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Alarms.Models;

namespace Galvinia.TraceNetCloud.BlazorUI.Interfaces;

public interface IAlarmsService : IDataService
{
    Task<ConcurrentDictionary<string, ConcurrentDictionary<byte, Alarm>>> GetLatestCircuitAlarms(Guid deviceId);

    Func<Alarm, Task> AlarmUpdated { get; set; }
}
