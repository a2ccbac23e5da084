/*
 * Code-behind for a dropdown menu. Parameters supply the id, title, icon, child items, an optional
 * footer link and a notification count for the markup. ButtonClicked passes a click on to the
 * parent's OnClick delegate.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.Shared
{
    public partial class DropdownMenu : ComponentBase
    {
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        [Parameter]
        public string Id { get; set; }

        [Parameter]
        public string Title { get; set; }

        [Parameter]
        public string Icon { get; set; }

        [Parameter]
        public string FooterLink { get; set; } = string.Empty;

        [Parameter]
        public string FooterLinkTitle { get; set; } = "View All Notifications";

        [Parameter]
        public bool ShowFooter { get; set; } = false;

        [Parameter]
        public bool Checked { get; set; } = false;

        [Parameter]
        public int TotalNotificationCount { get; set; } = 0;

        /// <summary>
        /// This is a plain Action, not an EventCallback, so running it does not make the parent
        /// re-render on its own.
        /// </summary>
        [Parameter]
        public Action OnClick { get; set; }

        [Parameter]
        public string MinWidth { get; set; } = "270px";

        private void ButtonClicked()
        {
            // The null-conditional call does nothing when no handler was supplied.
            OnClick?.Invoke();
        }
    }
}
