/*
 * Read-only alarm and circuit-status views for a dashboard, plus a caller-settable locked-out
 * circuit list. Four Action slots signal alarm, setting, reading and lockout changes.
 */
using Galvinia.TraceNetCloud.BlazorUI.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.ActiveAlarms.Views;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Dashboard.Models;

namespace Galvinia.TraceNetCloud.BlazorUI.Interfaces;

public interface IAlarmsDashboardService
{
    ActiveAlarmView ActiveAlarmView { get; }
    List<DashboardViewItem> LockedOutCircuits { get; set; }

    IEnumerable<CircuitStatusView> CircuitStatusView { get; }

    Action AlarmUpdated { get; set; }
    Action SettingUpdated { get; set; }
    Action ReadingUpdated { get; set; }
    Action CircuitsLockedOut { get; set; }
}
