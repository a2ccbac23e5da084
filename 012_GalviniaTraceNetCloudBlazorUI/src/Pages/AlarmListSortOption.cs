/*
 * Alarm list ordering stored in IAlarmManagementOptions.SortOption; Name, member zero, is the
 * default.
 */
namespace Galvinia.TraceNetCloud.BlazorUI.Pages;

public enum AlarmListSortOption
{
    Name,
    Alarm
}
