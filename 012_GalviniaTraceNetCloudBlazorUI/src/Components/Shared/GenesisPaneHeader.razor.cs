/*
 * Code-behind for a pane header that takes a name, badge, background, caption and status flags. It
 * picks the title's CSS class from the lockout and alarm state. Badge clicks are passed to the
 * parent through the OnBadgeClick callback.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.Shared
{
    public partial class GenesisPaneHeader : ComponentBase
    {
        [Parameter]
        public string PaneName { get; set; }

        [Parameter]
        public string BadgeValue { get; set; } = string.Empty;

        [Parameter]
        public string BadgeColor { get; set; } = "bg-info";

        [Parameter]
        public string BadgeIcon { get; set; } = string.Empty;

        [Parameter]
        public string Background { get; set; } = string.Empty;

        [Parameter]
        public EmbryxAlarmState PaneAlarmState { get; set; }

        [Parameter]
        public bool CommError { get; set; }

        [Parameter]
        public bool LockoutTagOut { get; set; }

        [Parameter]
        public bool ShowTitleSeparator { get; set; } = true;

        [Parameter]
        public string Caption { get; set; } = string.Empty;

        /// <summary>
        /// Lockout/tag-out takes priority: when LockoutTagOut is true the class is text-dark even
        /// if the alarm state is Active. Multiple and Active both map to active-alarm, Acknowledged
        /// maps to acknowledged-alarm, and every other state falls back to text-dark. For example,
        /// LockoutTagOut false with PaneAlarmState Acknowledged gives acknowledged-alarm.
        /// </summary>
        private string headerColor => LockoutTagOut ? "text-dark" :
                                      PaneAlarmState == EmbryxAlarmState.Multiple ? "active-alarm" :
                                      PaneAlarmState == EmbryxAlarmState.Active ? "active-alarm" :
                                      PaneAlarmState == EmbryxAlarmState.Acknowledged ? "acknowledged-alarm" :
                                      "text-dark";

        [Parameter]
        public RenderFragment? ChildContent { get; set; }

        [Parameter]
        public bool Loading { get; set; }

        [Parameter]
        public EventCallback OnBadgeClick { get; set; }

		[Parameter]
		public bool NetworkManagementCommError { get; set; }

		public void BadgeClick()
        {
            // The returned task is not awaited, so BadgeClick returns before an asynchronous
            // handler finishes. When no handler is bound, InvokeAsync completes without doing
            // anything.
            OnBadgeClick.InvokeAsync();
        }
    }
}
