/*
 * Builds the response for a circuit's readings: a time series, setpoint values, the circuit id,
 * device index and usable RTD indices, plus a display label for the series units. The
 * parameterless constructor keeps empty lists and "--" as the units label.
 */
using System;
using System.Linq;
using System.Text.Json.Serialization;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Readings.Models;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Readings.Views;

public class CircuitReadingsView
{
    public CircuitReadingsView() { }

    public string Units { get; set; } = "--";

    public CircuitReadingsView(IEnumerable<TimeValueViewItem> values,
                               IEnumerable<SetpointValueViewItem> setPointTimeValues,
                               Guid circuitId,
                               int deviceIndex,
                               IEnumerable<int> availableRTDs)
    {
        SetPointTimeValues = setPointTimeValues;
        CircuitId = circuitId;
        DeviceIndex = deviceIndex;
        // Keeps only positive indices, so {0, 1, 2} becomes {1, 2}; the filter is lazy and runs
        // again on each enumeration.
        AvailableRTDs = availableRTDs.Where(x => x > 0);

        if (values == null || !values.Any())
        {
            // Returning here leaves TimeValues as an empty list and Units as "--".
            return;
        }

        TimeValues = values;
        var units = values.First().Units;

        if (!global::Galvinia.TraceNetCloud.Core.Constants.Units.UnitsValueToString.TryGetValue(units, out string label))
        {
            // A code missing from the map is labelled "other" rather than failing.
            label = "other";
        }

        // Swaps "deg" for the degree sign, so a label of "degF" would show as "°F".
        Units = label.Replace("deg", "°");
    }

    public IEnumerable<TimeValueViewItem> TimeValues { get; set; } = new List<TimeValueViewItem>();
    public IEnumerable<SetpointValueViewItem> SetPointTimeValues { get; set; } = new List<SetpointValueViewItem>(); 

    public Guid CircuitId { get; set; }
    public int DeviceIndex { get; set; }
    public IEnumerable<int> AvailableRTDs { get; set; }
}
