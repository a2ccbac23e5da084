/*
 * Holds one user's alarm list view state: list type, sort, filter text, location starting at
 * "All", and selected panel starting at Guid.Empty.
 */
using Galvinia.TraceNetCloud.BlazorUI.Pages;

namespace Galvinia.TraceNetCloud.BlazorUI.Settings
{
    internal class AlarmManagementOptions : IAlarmManagementOptions
    {
        public AlarmListType ListType { get; set; }
        public AlarmListSortOption SortOption { get; set; }
        public string Filter { get; set; } = string.Empty;
        public string Location { get; set; } = "All";
        public Guid SelectedPanelId { get; set; } = Guid.Empty;
    }
}
