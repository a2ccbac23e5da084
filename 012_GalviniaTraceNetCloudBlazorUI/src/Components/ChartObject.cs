/*
 * Holds the values for one chart: an optional y-axis title and unit, plus five series, each a list
 * of rows of untyped object cells, all starting empty rather than null.
 */
using System.Collections.Generic;

namespace Galvinia.TraceNetCloud.BlazorUI.Components
{
    public class ChartObject
    {
        public string? YAxisTitle { get; set; }
        public string? Unit { get; set; }
        public List<List<object>> HighTrip { get; set; } = new List<List<object>>();
        public List<List<object>> Data { get; set; } = new List<List<object>>();
        public List<List<object>> High { get; set; } = new List<List<object>>();
        public List<List<object>> Maintain { get; set; } = new List<List<object>>();
        public List<List<object>> Low { get; set; } = new List<List<object>>();
    }
}
