/*
 * Wraps the list of active system alerts, which starts out empty rather than null.
 */
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Alerts.Model;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.ActiveAlarms.Views
{
    public class ActiveSystemAlertView
    {
        public List<ActiveSystemAlertViewItem> ActiveAlerts { get; set; } = new List<ActiveSystemAlertViewItem>();
    }
}
