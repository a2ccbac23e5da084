/*
 * Groups the Iso list items shown for one circuit under that circuit's id.
 */
using System;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Isos.Models;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Isos.Views
{
    public class CircuitIsoListView
    {
        public Guid CircuitId { get; set; }
        public List<CircuitIsoListViewItem> Isos { get; set; }
    }
}
