/*
 * Exposes the current system-alert view plus a settable callback for alert changes.
 */
using Galvinia.TraceNetCloud.Query.QueryHandlers.ActiveAlarms.Views;

namespace Galvinia.TraceNetCloud.BlazorUI.Interfaces;

public interface IHealthMonitorService
{
    ActiveSystemAlertView ActiveSystemAlertView { get; }

    Action AlertUpdated { get; set; }
}
