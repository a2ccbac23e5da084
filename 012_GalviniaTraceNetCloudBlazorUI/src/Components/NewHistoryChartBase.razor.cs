/*
 * Drives a Blazor history view that plots temperature and current readings for a main circuit,
 * optional additional circuits and RTDs through JavaScript chart functions. OnInitialized parses
 * the circuit id from the component parameter and loads circuit names from the site status.
 * OnAfterRenderAsync waits for that load, then ChartSet runs the JS setup and UpdateChart.
 * UpdateChart has CircuitHistoryService load readings for the selected circuits, date range and
 * RTDs, and turns its views into ChartObject series. It passes those series, with display options
 * for each, to createChart and createCurrentChart. The Update handlers only change the selection
 * fields, which take effect on the next ChartSet.
 */
using Galvinia.TraceNetCloud.Dalrevik.Extensions;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using MatBlazor;
using MatToastType = MatBlazor.MatToastType;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Readings;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Readings.Views;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Overview.Views;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Readings.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models;
using System.ComponentModel.Design;

namespace Galvinia.TraceNetCloud.BlazorUI.Components
{
    public class NewHistoryChartBase : ComponentBase
    {
        /// <summary>
        /// Maps circuit id to display name. It is filled in OnInitialized, and UpdateChart reads
        /// each series name from it.
        /// </summary>
        protected readonly Dictionary<Guid, string> circuits = new();
        /// <summary>
        /// Order matters here. A circuit's position becomes its series index in UpdateChart, and
        /// the current chart uses only the first entry, which OnInitialized and UpdateMainCircuit
        /// set to the main circuit.
        /// </summary>
        protected readonly List<Guid> selectedCircuits = new();
        [Inject] protected IJSRuntime JsRuntime { get; set; } = default!;
        [Inject] protected IMatToaster Toaster { get; set; } = default!;
        [Inject] protected ICircuitHistoryService CircuitHistoryService { get; set; } = default!;
        [Inject] public IAlarmManagementService AlarmManagementService { get; set; } = default!;
        [Parameter] public string CircuitParameter { get; set; } = default!;

        /// <summary>
        /// This field is static, so one set of threshold toggles is shared by every instance of
        /// this component. UpdateOptions and UpdateMainCircuit write it, and UpdateChart applies it
        /// only to the main circuit's series.
        /// </summary>
        protected static readonly Dictionary<string, bool> optionsChecked = new()
        {
            { "HighTrip", true },
            { "High", true },
            { "Maintain", true },
            { "Low", true },
        };

        protected Guid selectedCircuitId;
        protected bool loading { get; set; }
        /// <summary>
        /// Holds the RTD numbers offered for the main circuit, rebuilt after each load by
        /// SetAvailableRtds. selectedRtds holds the ticked ones and is emptied when the main
        /// circuit changes.
        /// </summary>
        protected List<int> availableRtds = new();
        protected List<int> selectedRtds = new();
        protected bool showShadedArea { get; set; } = true;
        public string panelName;
        private string svgElement;
        /// <summary>
        /// Completed once circuit names and the panel name are loaded. OnAfterRenderAsync awaits it
        /// because the framework does not await the async void OnInitialized, so the first render
        /// can come before the site status arrives.
        /// </summary>
        private readonly TaskCompletionSource siteStatusLoaded = new();

        protected bool showPoints { get; set; } = true;
        protected bool showMainPoints { get; set; } = true;

        protected Dictionary<int, bool> parentChecked = new();
        protected Dictionary<int, Dictionary<string, bool>> childrenChecked = new();
        protected Dictionary<int, Dictionary<string, bool>> additionalCircuitsChecked = new();
        protected Dictionary<int, bool> collapsed = new();

        /// <summary>
        /// The default range is the 24 hours ending when the component is created.
        /// </summary>
        private DateTimeOffset _startDate = DateTimeOffset.Now.AddDays(-1);
        protected DateTimeOffset startDate
        {
            get => _startDate;
            // The field is assigned before UpdateStartDate runs. Its later assignment back to
            // startDate therefore sees an equal value and does not recurse.
            set
            {
                if (_startDate != value)
                {
                    _startDate = value;
                    UpdateStartDate(value);
                }
            }
        }
        private DateTimeOffset _endDate = DateTimeOffset.Now;
        protected DateTimeOffset endDate
        {
            get => _endDate;
            // Follows the same pattern as startDate: the field changes first, so UpdateEndDate's
            // assignment back does nothing in this setter.
            set
            {
                if (_endDate != value)
                {
                    _endDate = value;
                    UpdateEndDate(value);
                }
            }
        }

        protected override async void OnInitialized()
        {
            // Guid.Parse throws if the parameter is not a valid GUID. The parsed circuit becomes
            // the main circuit and the first selected entry.
            selectedCircuitId = Guid.Parse(CircuitParameter);
            selectedCircuits.Add(selectedCircuitId);

            for (var i = 0; i < circuits.Count; i++)
            {
                parentChecked[i] = true;

                childrenChecked[i] = new()
                {
                    { "HighTrip", true },
                    { "High", true },
                    { "Maintain", true },
                    { "Low", true },
                };
                collapsed[i] = false;

                additionalCircuitsChecked[i] = new()
                {
                	{ "HighTrip", false },
                    { "High", false },
                    { "Maintain", false },
                    { "Low", false },
                };

            }

            // Awaiting here hands control back to the framework, which goes on rendering; the code
            // below runs when the status arrives.
            var status = await AlarmManagementService.GetSiteStatus();
            // Only the panel that contains the selected circuit contributes names, and only
            // circuits flagged ShowInList, plus the selected circuit, are included. UpdateChart
            // looks up names here, so a selected circuit missing from this map throws.
            foreach (var panel in status.Panels.Where(panel => panel.Circuits.Select(x => x.CircuitId).Contains(selectedCircuitId)))
            {
                panelName = panel.Name;
                foreach (var c in panel.Circuits.Where(c => c.ShowInList || c.CircuitId == selectedCircuitId))
                {
                    circuits.Add(c.CircuitId, c.CircuitName);
                }
            }
            // Releases the first-render wait in OnAfterRenderAsync.
            siteStatusLoaded.TrySetResult();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                // Charts are built only on the first render, and only after circuit names exist,
                // because UpdateChart looks each series name up in circuits.
                await siteStatusLoaded.Task;
                await ChartSet();
            }
        }

        public async Task ChartSet()
        {
            // The loading flag stops overlapping chart builds; UpdateChart clears it at the end.
            if (loading)
            {
                return;
            }

            loading = true;
            // Renders before the slow work starts so the loading state can show.
            StateHasChanged();

            await CallAsyncOperations();
        }

        protected async Task CallAsyncOperations()
        {
            // jsInit runs before each chart creation, so every ChartSet repeats the JS setup.
            await JsRuntime.InvokeVoidAsync("jsInit");
            await UpdateChart();
        }

        /// <summary>
        /// Like the other Update handlers, these display toggles only change fields. The chart
        /// shows the change on the next ChartSet.
        /// </summary>
        protected void UpdateShowShaded(object value)
        {
            showShadedArea = (bool)value;
        }
        protected void UpdateShowPointCircles(object value)
        {
            showPoints = (bool)value;
        }
        protected void UpdateShowMainPointCircles(object value)
        {
            showMainPoints = (bool)value;
        }

        /// <summary>
        /// Switching the main circuit drops all additional circuits and RTDs and turns every
        /// threshold option back on. The next chart then shows only the new circuit, with all its
        /// threshold lines.
        /// </summary>
        protected void UpdateMainCircuit(Guid circuit)
        {
            selectedCircuitId = circuit;
            selectedCircuits.Clear();
            selectedRtds.Clear();
            selectedCircuits.Add(circuit);
            foreach (var option in optionsChecked.Keys.ToList())
            {
                optionsChecked[option] = true;
            }
        }

        protected void UpdateOptions(string option, object value)
        {
            optionsChecked[option] = (bool)value;
        }

        /// <summary>
        /// A circuit is added only once and goes after the existing ones, so its series index
        /// follows the order of selection.
        /// </summary>
        protected void UpdateAdditional(Guid circuit, object value)
        {
            if ((bool)value)
            {
                if (!selectedCircuits.Contains(circuit))
                {
                    selectedCircuits.Add(circuit);
                }
            }
            else
            {
                if (selectedCircuits.Contains(circuit))
                {
                    selectedCircuits.Remove(circuit);
                }
            }
        }

        private async Task UpdateChart()
        {
            await InvokeAsync(StateHasChanged);

            var circuitOptions = new List<object>();

            // Each circuit gets its list position as its index. The threshold flags are true only
            // for the main circuit and only where its option is ticked, so additional circuits
            // never draw threshold lines.
            foreach (var ckt in selectedCircuits)
            {
                circuitOptions.Add(
                    new
                    {
                        index = selectedCircuits.IndexOf(ckt),
                        HighTrip = selectedCircuitId == ckt && optionsChecked["HighTrip"],
                        High = selectedCircuitId == ckt && optionsChecked["High"],
                        Maintain = selectedCircuitId == ckt && optionsChecked["Maintain"],
                        Low = selectedCircuitId == ckt && optionsChecked["Low"],
                        ShowShadedArea = showShadedArea,
                        ShowPointCircles = showPoints,
                        ShowMainPointCircles = showMainPoints,
                        name = circuits[ckt],
                    }
                );
            }
            // RTD series follow the circuits in ascending RTD number, with indexes continuing
            // after them. For example, two circuits and RTDs {3, 1} give RTD-1 index 2 and RTD-3
            // index 3.
            var index = selectedCircuits.Count;
            foreach (var rtd in selectedRtds.Order())
            {
                circuitOptions.Add(
                    new
                    {
                        index = index++,
                        HighTrip = false,
                        High = false,
                        Maintain = false,
                        Low = false,
                        ShowShadedArea = showShadedArea,
                        ShowPointCircles = showPoints,
                        ShowMainPointCircles = showMainPoints,
                        name = "RTD-" + rtd,
                    }
                );
            }

            // Temperature readings include the selected RTDs, while current readings cover only
            // the circuits. The service keeps the results in the detail views read below.
            await CircuitHistoryService.SetTemperatureCircuitReadings(selectedCircuits, startDate, endDate, selectedRtds);
            await CircuitHistoryService.SetCurrentCircuitReadings(selectedCircuits, startDate, endDate);
            // Runs after loading so the RTD choices come from the new temperature view of the main
            // circuit.
            SetAvailableRtds();

            // Circuit-level views (device 0) come first, then RTD views in ascending device index,
            // which matches the order of the options built above. Each view yields the series for
            // its own device index.
            var tempChartObject = CircuitHistoryService.TempCircuitDetailView
                                                       .Where(ckt => ckt.DeviceIndex == 0)
                                                       .Select(rtd => SetChartObject(rtd, HistoryChartType.Temp, rtd.DeviceIndex))
                                                       .Union(CircuitHistoryService.TempCircuitDetailView
                                                                                   .Where(ckt => ckt.DeviceIndex > 0)
                                                                                   .OrderBy(rtd => rtd.DeviceIndex)
                                                                                   .Select(rtd => SetChartObject(rtd, HistoryChartType.Temp, rtd.DeviceIndex)))
                                                       .ToList();

            await JsRuntime.InvokeVoidAsync("createChart", "newTempHistoryChart", circuitOptions, tempChartObject);

            // Index 0 of the current view is charted as current and index 1 as ground current.
            // Both are charted against only the first circuit's options.
            var currentChartObject = SetChartObject(CircuitHistoryService.CurrentCircuitDetailView[0], HistoryChartType.Current);
            var groundCurrentChartObject = SetChartObject(CircuitHistoryService.CurrentCircuitDetailView[1], HistoryChartType.GroundCurrent);

            await JsRuntime.InvokeVoidAsync("createCurrentChart", "newCurrentHistoryChart", new List<object>() { circuitOptions[0] }, new List<ChartObject>() { currentChartObject }, new List<ChartObject>() { groundCurrentChartObject });

            // Reset only after both charts are sent, so ChartSet ignores requests until then.
            loading = false;
            await InvokeAsync(StateHasChanged);
        }

        protected async Task DownloadGraph()
        {
            // Each chart is saved separately by its element id.
            await JsRuntime.InvokeVoidAsync("saveChartAsImage", "newTempHistoryChart");
            await JsRuntime.InvokeVoidAsync("saveChartAsImage", "newCurrentHistoryChart");
        }

        private void SetAvailableRtds()
        {
            // Device index 0 is the circuit's own reading, so it is left out of the RTD choices.
            // If the main circuit has no temperature view, the list becomes null.
            this.availableRtds = CircuitHistoryService.TempCircuitDetailView.FirstOrDefault(x => x.CircuitId == selectedCircuitId)?.AvailableRTDs.Where(x => x != 0).ToList();
        }

        public void ShowGraphHelp()
        {
            Toaster.Add("Click and drag area on graph to zoom in. Double click graph to reset.", MatToastType.Info, "Help");
        }

        protected void UpdateSelectedRtds(int rtd, object value)
        {
            // Ticking appends the RTD; unticking removes one occurrence if it is present.
            if ((bool)value)
            {
                selectedRtds.Add(rtd);
            }
            else if (selectedRtds.Contains(rtd))
            {
                selectedRtds.Remove(rtd);
            }
        }

        private void UpdateEndDate(DateTimeOffset value)
        {
            // Compares in UTC so the offsets of the two values do not affect the order. An end
            // before the start shows a toast and returns without setting anything.
            if (value.UtcDateTime < startDate.UtcDateTime)
            {
                Toaster.Add("End date must be greater than Start date.", MatToastType.Danger, "Invalid Date");
                return;
            }

            endDate = value;
        }

        private void UpdateStartDate(DateTimeOffset value)
        {

            // Likewise, a start after the end shows a toast and returns.
            if (value.UtcDateTime > endDate.UtcDateTime)
            {
                Toaster.Add("End date must be less than Start date.", MatToastType.Danger, "Invalid Date");
                return;
            }

            startDate = value;
        }

        private ChartObject SetChartObject(CircuitReadingsView chartReadings, HistoryChartType chartType, int deviceIndex = 0, bool removeExcessDataPoints = true)
        {
            // Groups readings by device index so one readings view can supply both the circuit
            // series and each RTD series.
            var timeValuesByDeviceIndex = chartReadings.TimeValues
                                                       .ToList()
                                                       .GroupBy(tv => tv.DeviceIndex)
                                                       .ToDictionary(t => t.Key);

            // With no readings for the requested device, the series is returned empty but still
            // carries the unit and an axis title chosen by chart type.
            if (!(timeValuesByDeviceIndex.Count > 0) || !timeValuesByDeviceIndex.TryGetValue(deviceIndex, out var timeValuesGroup))
            {
                return new ChartObject()
                {
                    Unit = chartReadings.Units,
                    YAxisTitle = chartType switch
                    {
                        HistoryChartType.Temp => EmbryxReadingType.Temperature.DisplayName(),
                        HistoryChartType.Current => EmbryxReadingType.Current.DisplayName(),
                        HistoryChartType.GroundCurrent => EmbryxReadingType.GroundCurrent.DisplayName(),
                        _ => string.Empty
                    },
                    Data = [],
                };
            }

            // Every caller in this class uses the default, so the trimmed form is what gets drawn.
            var dataAggregateList = removeExcessDataPoints
                ? GetTrimmedDataPoints(timeValuesGroup)
                : GetRawDataPoints(timeValuesGroup);


            // RTD series carry only unit and data. Set-point lines and the axis title come only
            // from the circuit-level series at device 0.
            return deviceIndex != 0
                ?  new ChartObject()
                    {
                        Unit = chartReadings.Units,
                        Data = dataAggregateList,
                    }
                :  PopulateChartObject(chartReadings, dataAggregateList, chartType);
        }

        private List<List<object>> GetRawDataPoints(IEnumerable<TimeValueViewItem> value)
        {
            // Each point is [local ISO 8601 time, value rounded to one decimal], sorted by time.
            return value.Select(tv => (tv.Value, tv.DateTime))
                        .OrderBy(t => t.DateTime).Select(o => new List<object>
                            {
                                o.DateTime.ToLocalTime().ToString("o"),
                                Math.Round(o.Value, 1)
                            })
                        .ToList();
        }

        /// <summary>
        /// Compresses runs of equal readings into two points at the run's first and last time, so a
        /// flat stretch of many samples becomes one segment.
        /// </summary>
        private static List<List<object>> GetTrimmedDataPoints(IGrouping<int, TimeValueViewItem> value)
        {
            var timeValues = value.Select(tv => (tv.Value, tv.DateTime))
                                  .OrderBy(t => t.DateTime)
                                  .ToList();
            var dataAggregateList = new List<List<object>>();

            // Each pass removes at least the first element, because it always starts the run,
            // so the loop terminates.
            while (timeValues.Count != 0)
            {
                var first = timeValues.First();
                // The run value is the first reading rounded to one decimal. Later readings join
                // the run while they lie within 0.01 of that rounded value.
                var currentRun = (Value: Math.Round(first.Value, 1), Start: first.DateTime, Stop: first.DateTime);
                // SkipWhile stops calling its predicate at the first non-matching reading, so
                // currentRun's Stop is extended only over consecutive matches, and ToList runs
                // this before currentRun is used. Example: 20.04, 20.0, 20.0, 21.0 give a run of
                // 20.0 from the first to the third time, and 21.0 is left for the next pass.
                var skipped = timeValues
                    .Skip(1)
                    .SkipWhile(timeValue =>
                    {
                        var found = Math.Abs(timeValue.Value - currentRun.Value) < 0.01;
                        if (found)
                        {
                            currentRun = currentRun with { Stop = timeValue.DateTime };
                        }
                        return found;
                    })
                    .ToList();

                // An empty remainder means the run reached the end of the list, so Start and Stop
                // become its first and last times. A lone reading, such as the 21.0 above, yields
                // two points at the same time.
                if (skipped.Count == 0)
                {
                    currentRun = currentRun with { Start = timeValues.First().DateTime };
                    currentRun = currentRun with { Stop = timeValues.Last().DateTime };
                    skipped = [];
                }

                timeValues = skipped;

                // Each run adds a start point and a stop point with the same value.
                dataAggregateList.AddRange([
                    [currentRun.Start.ToLocalTime().ToString("o"), currentRun.Value],
                    [currentRun.Stop.ToLocalTime().ToString("o"), currentRun.Value]
                ]);
            }

            return dataAggregateList;
        }

        private ChartObject PopulateChartObject(CircuitReadingsView chartReadings, List<List<object>> dataAggregateList, HistoryChartType chartType)
        {
            // The visible span comes from the first and last data points, parsed back from their
            // ISO strings. With no data, it falls back to the selected date range.
            var firstDate = dataAggregateList.Count == 0 ? startDate :
                DateTimeOffset.Parse(dataAggregateList.First()[0].ToString()!);

            var lastDate = dataAggregateList.Count == 0 ? endDate :
                DateTimeOffset.Parse(dataAggregateList.Last()[0].ToString()!);

            var chartObject = new ChartObject();
            double? highSingle = default;
            double? lowSingle = default;
            double? maintainSingle = default;
            double? tripSingle = default;

            // Groups set-point history by setting type. A type string that does not parse as
            // EmbryxCircuitSetting falls under Unknown, which no series below reads.
            var setPoints = chartReadings.SetPointTimeValues.GroupBy(sp => Enum.TryParse<EmbryxCircuitSetting>(sp.SettingType, out var settingType) ? settingType : EmbryxCircuitSetting.Unknown).ToDictionary(sp => sp.Key);
            // Looks up the circuit's configuration, whose values serve as fallbacks for the
            // threshold lines.
            var currentCircuit = CircuitHistoryService.Circuits.FirstOrDefault(x => x.CircuitId == chartReadings.CircuitId);

            // Turns one setting's history into [time, value] points. The value is formatted to one
            // decimal when numeric and kept as the raw string otherwise. The time is an ISO string
            // or, when clamped, the DateTimeOffset itself.
            List<List<object>> SetFlatSP(EmbryxCircuitSetting settingType)
            {
                if (!setPoints.TryGetValue(settingType, out var setPoint))
                {
                    return [];
                }

                return setPoint.Select(t => new List<object>
                {
                    t.StartDate > firstDate //Don't want the date to be before the visible start time.  Chart will cut off the start date if the horizontal line extends past the left minimum.
                        ? t.StartDate.ToString("o")
                        : firstDate,
                    double.TryParse(t.SetPointValue, out var value)
                        ? value.ToString("F1")
                        : t.SetPointValue
                }
                ).ToList();

            }


            // Each chart type draws only its own thresholds: temperature has four, current has no
            // maintain line, and ground current has only high and trip.
            switch (chartType)
            {
                case HistoryChartType.Temp:
                    svgElement = "newTempHistoryChart";

                    highSingle = SerializeSetting(currentCircuit?.HighTemperatureAlarm);
                    lowSingle = SerializeSetting(currentCircuit?.LowTemperatureAlarm);
                    tripSingle = SerializeSetting(currentCircuit?.HighTemperatureTrip);
                    maintainSingle = SerializeSetting(currentCircuit?.MaintainTemperature);

                    chartObject.YAxisTitle = "Temperature";
                    chartObject.Unit = chartReadings.Units;
                    chartObject.High = SetFlatSP(EmbryxCircuitSetting.TemperatureHighAlarm);
                    chartObject.Low = SetFlatSP(EmbryxCircuitSetting.TemperatureLowAlarm);
                    chartObject.HighTrip = SetFlatSP(EmbryxCircuitSetting.TemperatureHighTrip);
                    chartObject.Maintain = SetFlatSP(EmbryxCircuitSetting.TemperatureMaintain);
                    chartObject.Data = dataAggregateList;
                    break;
                case HistoryChartType.Current:
                    svgElement = "newCurrentHistoryChart";

                    highSingle = SerializeSetting(currentCircuit?.HighCurrentAlarm);
                    lowSingle = SerializeSetting(currentCircuit?.LowCurrentAlarm);
                    tripSingle = SerializeSetting(currentCircuit?.HighCurrentTrip);

                    chartObject.YAxisTitle = "Current";
                    chartObject.Unit = chartReadings.Units;
                    chartObject.High = SetFlatSP(EmbryxCircuitSetting.CurrentHighAlarm);
                    chartObject.Low = SetFlatSP(EmbryxCircuitSetting.CurrentLowAlarm);
                    chartObject.HighTrip = SetFlatSP(EmbryxCircuitSetting.CurrentHighTrip);
                    chartObject.Data = dataAggregateList;
                    break;
                case HistoryChartType.GroundCurrent:
                    svgElement = "newCurrentHistoryChart";

                    highSingle = SerializeSetting(currentCircuit?.HighGroundCurrentAlarm);
                    tripSingle = SerializeSetting(currentCircuit?.HighGroundCurrentTrip);
                    chartObject.YAxisTitle = "Ground Current";
                    chartObject.Unit = chartReadings.Units;
                    chartObject.High = SetFlatSP(EmbryxCircuitSetting.GroundCurrentHighAlarm);
                    chartObject.HighTrip = SetFlatSP(EmbryxCircuitSetting.GroundCurrentHighTrip);
                    chartObject.Data = dataAggregateList;
                    break;
            }

            // With a configured value, an empty set-point history becomes a flat line from
            // firstDate to lastDate; otherwise the last step is extended to lastDate so the line
            // reaches the right edge. With no configured value, the history is left as it is.
            if (tripSingle != null)
            {
                chartObject.HighTrip = chartObject.HighTrip.Count != 0 ? chartObject.HighTrip : DataTransform(tripSingle);
                // Example: a history ending at 08:00 with value 60.0, and data ending at 12:00,
                // gets a closing point [12:00, 60.0].
                if (IsDifferentDate(chartObject.HighTrip.Last()[0], lastDate))
                {
                    chartObject.HighTrip.Add(new List<object> { lastDate, chartObject.HighTrip.Last()[1] });
                }
            }

            if (highSingle != null)
            {
                chartObject.High = chartObject.High.Count != 0 ? chartObject.High : DataTransform(highSingle);
                if (IsDifferentDate(chartObject.High.Last()[0], lastDate))
                {
                    chartObject.High.Add(new List<object> { lastDate, chartObject.High.Last()[1] });
                }
            }

            if (lowSingle != null)
            {
                chartObject.Low = chartObject.Low.Count != 0 ? chartObject.Low : DataTransform(lowSingle);

                if (IsDifferentDate(chartObject.Low.Last()[0], lastDate))
                {
                    chartObject.Low.Add(new List<object> { lastDate, chartObject.Low.Last()[1] });
                }
            }

            if (maintainSingle != null)
            {
                chartObject.Maintain = chartObject.Maintain.Count != 0 ? chartObject.Maintain : DataTransform(maintainSingle);

                if (IsDifferentDate(chartObject.Maintain.Last()[0], lastDate))
                {
                    chartObject.Maintain.Add(new List<object> { lastDate, chartObject.Maintain.Last()[1] });
                }
            }

            return chartObject;

            // A local function called from the blocks above. It returns an empty list only for
            // null, which the null checks above never pass in.
            List<List<object>> DataTransform(double? singleValue) => singleValue != null ? [[firstDate, singleValue.Value], [lastDate, singleValue.Value]] : [];
        }

        private static bool IsDifferentDate(object dateOne, DateTimeOffset dateTwo)
        {
            // Points hold either a DateTimeOffset (clamped or appended) or an ISO string, so both
            // forms are compared. Anything else, or an unparsable string, counts as different and
            // leads to a closing point being added.
            switch (dateOne)
            {
                case DateTimeOffset dt:
                    return dt != dateTwo;
                case string str when DateTimeOffset.TryParse(str, out var d):
                    return d != dateTwo;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Missing settings and non-numeric values give null, which suppresses the fallback line.
        /// Numeric values are rounded to one decimal, so 54.37 gives 54.4.
        /// </summary>
        private static double? SerializeSetting(ConfigurationSetting? setting) => double.TryParse(setting?.Value, out var v)
            ? double.Round(v, 1)
            : null;
    }

}
