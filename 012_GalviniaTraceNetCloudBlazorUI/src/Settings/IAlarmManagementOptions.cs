/*
 * Per-user alarm management view state: list scope, sort, text filter, location and selected
 * panel, all settable.
 */
using Galvinia.TraceNetCloud.BlazorUI.Pages;

namespace Galvinia.TraceNetCloud.BlazorUI.Settings;

public interface IAlarmManagementOptions
{
    AlarmListType ListType { get; set; }
    AlarmListSortOption SortOption { get; set; }
    string Filter { get; set; }
    string Location { get; set; }
    Guid SelectedPanelId { get; set; }
}
