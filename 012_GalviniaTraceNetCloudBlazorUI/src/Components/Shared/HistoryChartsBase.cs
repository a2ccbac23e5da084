/*
 * Draws three time-series history charts (temperature, current and ground current) by passing
 * their readings to a JavaScript function, addReadings, through JS interop. Reload stores the
 * three chart objects and calls UpdateChart. UpdateChart, guarded by a semaphore it does not wait
 * on, copies the objects and pads each non-empty series so that all start and end at the same
 * timestamp. It then invokes the script with the container id and rerenders. The component's
 * shared state is the three chart properties and the semaphore.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MatBlazor;
using Galvinia.TraceNetCloud.BlazorUI.Models;
using System.Threading;
using Galvinia.TraceNetCloud.Core.Utilities;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.Shared
{
    public class HistoryChartsBase : ComponentBase
    {
        [Inject]
        public IJSRuntime JsRuntime { get; set; }

        [Inject]
        protected IMatToaster Toaster { get; set; } = default!;

        public HistoryChartObject TemperatureChartObject { get; set; } = new HistoryChartObject();
        public HistoryChartObject CurrentChartObject { get; set; } = new HistoryChartObject();
        /// <summary>
        /// This has no initializer and starts null, so it must be assigned through Reload before
        /// UpdateChart runs, because copying it reads its properties.
        /// </summary>
        public HistoryChartObject GroundCurrentChartObject { get; set; }
        /// <summary>
        /// A single slot means at most one chart update holds the lock at a time.
        /// </summary>
        private readonly SemaphoreSlim _updateLock = new SemaphoreSlim(1, 1);

        protected string ChartId => "history-charts-container";

        /// <summary>
        ///  Send new set of reading data to be displayed
        /// </summary>
        /// <param name="tempChartObject"></param>
        /// <param name="currentChartObject"></param>
        /// <param name="groundCurrentChartObject"></param>
        public async Task Reload(HistoryChartObject tempChartObject, HistoryChartObject currentChartObject, HistoryChartObject groundCurrentChartObject)
        {
            TemperatureChartObject = tempChartObject;
            CurrentChartObject = currentChartObject;
            GroundCurrentChartObject = groundCurrentChartObject;
            await UpdateChart();
        }

        protected async Task UpdateChart()
        {
            await using var tryLock = new TryLockAsync(_updateLock);
            // The wait is zero, so if another update holds the lock, this call skips the update
            // and sends nothing instead of queuing behind it.
            if (await tryLock.TryAcquireAsync(0))
            {
                // Padding works on copies, so the stored chart objects keep their unpadded
                // readings for the next update.
                var (tObj, cObj, gObj) = AdjustDataPoints();
                try
                {
                    await JsRuntime.InvokeVoidAsync("addReadings", ChartId, tObj, cObj, gObj);
                    await InvokeAsync(StateHasChanged);
                }
                catch (ArgumentException)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Adds or adjusts the first data point so that all charts start at the earliest timestamp.
        /// Adds second last data point to be the same as the last one.  This way the graph will always draw a line until the last entry in the database.
        /// </summary>
        private (HistoryChartObject tObj, HistoryChartObject cObj, HistoryChartObject gObj) AdjustDataPoints()
        {
            var tObj = copyHistoryChartObject(TemperatureChartObject);
            var cObj = copyHistoryChartObject(CurrentChartObject);
            var gObj = copyHistoryChartObject(GroundCurrentChartObject);

            var historyChartObjects = new List<HistoryChartObject>();
            var objs = new List<HistoryChartObject>();
            objs.Add(tObj);
            objs.Add(cObj);
            objs.Add(gObj);

            // Only series with at least one reading are aligned, because the adjust methods read
            // the First and Last entries of Data.
            foreach (var c in objs)
            {
                if (c.Data != null && c.Data.Any())
                {
                    historyChartObjects.Add(c);
                }
            }

            adjustFirstDataPoints(historyChartObjects);
            adjustLastDataPoints(historyChartObjects);

            return (tObj, cObj, gObj);
        }

        /// <summary>
        /// The copy shares the Data and Test collections with the original. The adjust methods
        /// replace these properties with new lists instead of editing them, so the original's
        /// readings stay unchanged.
        /// </summary>
        private HistoryChartObject copyHistoryChartObject(HistoryChartObject originalChartObject)
        {
            return new HistoryChartObject()
            {
                Data = originalChartObject.Data,
                High = originalChartObject.High,
                Low = originalChartObject.Low,
                Trip = originalChartObject.Trip,
                Id = originalChartObject.Id,
                Title = originalChartObject.Title,
                Test = originalChartObject.Test,
            };
        }

        /// <summary>
        /// For example, if temperature readings span timestamps 100 to 500 and current spans 200 to
        /// 400, the earliest timestamp is 100. Current then gains a leading point at 100 that
        /// repeats its first value, the one read at 200.
        /// </summary>
        private void adjustFirstDataPoints(List<HistoryChartObject> historyChartObjects)
        {
            var earliestTimeStampOfAll = historyChartObjects.Min(x => x.Data.First()[0]);

            foreach (var c in historyChartObjects)
            {
                // Each point is a two-entry list of timestamp and value, and a series that already
                // starts at the earliest timestamp is left as it is.
                if (c.Data.First()[0] != earliestTimeStampOfAll)
                {
                    var prependedPoint = new List<object>();
                    prependedPoint.Add(earliestTimeStampOfAll);
                    prependedPoint.Add(c.Data.First()[1]);
                    c.Data = c.Data.Prepend(prependedPoint).ToList();
                }

                if (c.Test.FirstOrDefault() == null) { continue; } // Don't need to add the first point in the Test array because the protection indicator dataset does not need a specific start point.

                if (c.Test.First()[0] != earliestTimeStampOfAll)
                {
                    var prependedPoint = new List<object>();
                    prependedPoint.Add(earliestTimeStampOfAll);
                    prependedPoint.Add(c.Test.First()[1]);
                    var newFirstDataPoint = prependedPoint;
                    c.Test = c.Test.Prepend(newFirstDataPoint).ToList();
                }
            }
        }

        private void adjustLastDataPoints(List<HistoryChartObject> historyChartObjects)
        {
            // Continuing the example, the latest timestamp is 500, so current gains a trailing
            // point at 500 that repeats its value read at 400. Its line then runs flat to the end.
            var latestTimeStampOfAll = historyChartObjects.Max(x => x.Data.Last()[0]);

            foreach (var c in historyChartObjects)
            {
                if (c.Data.Last()[0] != latestTimeStampOfAll)
                {
                    var appendedpoint = new List<object>();
                    appendedpoint.Add(latestTimeStampOfAll);
                    appendedpoint.Add(c.Data.Last()[1]);
                    c.Data = c.Data.Append(appendedpoint).ToList();
                }

                // As at the front, an empty Test series is left without an added end point.
                if (c.Test.FirstOrDefault() == null) { continue; }

                if (c.Test.Last()[0] != latestTimeStampOfAll)
                {
                    var appendedpoint = new List<object>();
                    appendedpoint.Add(latestTimeStampOfAll);
                    appendedpoint.Add(c.Test.Last()[1]);
                    var newLastDataPoint = appendedpoint;
                    c.Test = c.Test.Append(newLastDataPoint).ToList();
                }
            }
        }
    }
}
