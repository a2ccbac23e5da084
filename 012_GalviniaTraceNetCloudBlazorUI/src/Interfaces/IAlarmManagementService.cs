/*
 * Alarm-management data source whose periodic work is started and stopped through IDataService.
 * Callers read site status asynchronously and the active alarm synchronously. Change signals
 * arrive through settable Action slots, where plain assignment replaces any earlier handler.
 */
using Galvinia.TraceNetCloud.Query.QueryHandlers.ActiveAlarms.Views;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Overview.Views;

namespace Galvinia.TraceNetCloud.BlazorUI.Interfaces;

public interface IAlarmManagementService : IDataService
{
    bool IsRefreshing { get; }

    Task<SiteOverviewView> GetSiteStatus();
    ActiveAlarmView GetActiveAlarm();

    Action AlarmUpdated { get; set; }
    Action UpdateCommStatus { get; set; }
    Action UpdateObjectGraph { get; set; }
    Action OnRefresh { get; set; }
}
