/*
 * Holds one history chart: an optional id and title, two sets of rows stored as lists of objects,
 * and optional high, trip and low levels.
 */
using System.Collections.Generic;

namespace Galvinia.TraceNetCloud.BlazorUI.Models
{
    public class HistoryChartObject
    {
        public string? Id { get; set; }
        public string? Title { get; set; }
        public List<List<object>> Data { get; set; } = new List<List<object>>();
        public List<List<object>> Test { get; set; } = new List<List<object>>();
        public double? High { get; set; }
        public double? Trip { get; set; }
        public double? Low { get; set; }
    }
}
