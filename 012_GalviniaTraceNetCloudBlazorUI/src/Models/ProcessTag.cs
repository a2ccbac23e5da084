/*
 * Init-only summary of a named tag, with counts of active and acknowledged entries and its circuit
 * views. Circuits starts as an empty list.
 */
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Overview.Views;

namespace Galvinia.TraceNetCloud.BlazorUI.Models
{
    public class ProcessTag
    {
        public string Name { get; init; }
        public int NumActive { get; init; }
        public int NumAcknowledged { get; init; }
        public List<SiteOverviewCircuitView> Circuits { get; init; } = new List<SiteOverviewCircuitView>();
    }
}
