/*
 * Pairs a circuit's identifier with its display name, both freely settable.
 */
using System;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.ActiveAlarms.Models
{
    public class ActiveCircuitViewItem
    {
        public Guid CircuitId { get; set; }
        public string CircuitName { get; set; }
    }
}
