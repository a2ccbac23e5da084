/*
 * Groups active alarm items for display, alongside the list of active panels.
 */
using System;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;
using Galvinia.TraceNetCloud.Query.QueryHandlers.ActiveAlarms.Models;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.ActiveAlarms.Views
{
    public class ActiveAlarmView
    {
        /// <summary>
        /// Nested lookup where the outer key is a Guid and the inner key an alarm type, each pair
        /// holding its alarm items; both levels start empty.
        /// </summary>
        public Dictionary<Guid, Dictionary<EmbryxAlarmType, List<ActiveAlarmViewItem>>> ActiveAlarms { get; init; } = new Dictionary<Guid, Dictionary<EmbryxAlarmType, List<ActiveAlarmViewItem>>>();
        public List<ActivePanelViewItem> ActivePanels { get; init; } = new List<ActivePanelViewItem>();
    }
}
