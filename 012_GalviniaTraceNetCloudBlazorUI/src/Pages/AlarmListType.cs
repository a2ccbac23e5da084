/*
 * Alarm list scopes stored in IAlarmManagementOptions.ListType; Panel is member zero and so the
 * default.
 */
namespace Galvinia.TraceNetCloud.BlazorUI.Pages;

public enum AlarmListType
{
    Panel,
    ProcessTag,
    LOTO,
    ForcedOn,
    None
}
