/*
 * Renders a tooltip box that holds an empty chart host div and a SparklineChart. After the first
 * render, it asks JavaScript to draw the tooltip chart into that div. The readings are turned into
 * x/y pairs and serialized to JSON. That JSON is passed to drawTooltipChart together with the
 * element id and the unit label.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Galvinia.TraceNetCloud.BlazorUI.Components.PanelDetail;
using Galvinia.TraceNetCloud.BlazorUI.Services;
using Galvinia.TraceNetCloud.Query.QueryHandlers.ActiveAlarms.Models;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.Shared
{
    public class ReadingChartTooltip : ComponentBase
    {
        [Parameter]
        public List<ActiveAlarmSensorReadingViewItem> Values { get; set; }

        [Parameter]
        public string ChartId { get; set; }

        [Parameter]
        public string Units { get; set; }

        [Inject]
        private IJSRuntime JSRuntime { get; set; }

        /// <summary>
        /// Drawing has to wait until after rendering, because the div with id ChartId must already
        /// exist in the DOM. The firstRender guard means later re-renders do not redraw the chart.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                var data = Values.Select(v =>
                {
                    // Each reading becomes a pair of its date in round-trip "o" format and its
                    // decimal value, which serializes to an object with XAxis and YAxis
                    // properties.
                    return new am<string, decimal>(v.ReadingDate.ToString("o"), v.SensorReading);
                }).ToArray();
                // A unit of "none", in any letter case, becomes an empty label.
                if (Units.ToLower() == "none")
                    Units = "";
                var dataJson = JsonSerializer.Serialize(data);
                await JSRuntime.InvokeVoidAsync("drawTooltipChart", dataJson, ChartId, Units);
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "tooltip-chart-container");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "tooltip-chart-content");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "id", ChartId);
            builder.CloseElement();
            builder.AddMarkupContent(6, "\r\n        <div class=\"tooltip-chart-arrow\"></div>");
            builder.CloseElement();
            builder.AddMarkupContent(7, "\r\n    ");

            builder.OpenComponent<SparklineChart>(8);
            builder.AddComponentParameter(9, "Values", Values);
            // The prefix gives the sparkline a different element id from the tooltip chart's div.
            builder.AddComponentParameter(10, "ChartId", "sparkline-" + ChartId);
            builder.CloseComponent();

            builder.CloseElement();
        }
    }


    public struct am<X, Y>
    {
        public am(X x, Y y)
        {
            XAxis = x; YAxis = y;
        }
        public X XAxis { get; set; }
        public Y YAxis { get; set; }
    }
}
