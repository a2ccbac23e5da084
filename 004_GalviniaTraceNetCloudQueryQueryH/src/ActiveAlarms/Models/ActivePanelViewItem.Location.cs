/*
 * Adds location identity, location name and panel name to the partial ActivePanelViewItem class.
 */
using System;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.ActiveAlarms.Models
{
    public partial class ActivePanelViewItem
    {
        public Guid LocationId { get; set; }
        public string LocationName { get; set; }
        public string PanelName { get; set; }
    }
}
