/*
 * Groups circuit readings under one collapsible heading. Readings starts empty and Collapsed
 * starts false.
 */
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Readings.Models;

namespace Galvinia.TraceNetCloud.BlazorUI.Models
{
    public class ReadingCategory
    {
        public bool Collapsed { get; set; }
        public List<CircuitReadingObject> Readings { get; set; } = new List<CircuitReadingObject>();
    }
}
