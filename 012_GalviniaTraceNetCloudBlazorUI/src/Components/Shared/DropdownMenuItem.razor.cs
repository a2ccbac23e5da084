/*
 * Code-behind for one dropdown menu entry, with text, sub-text, icons, counts and a route. Its
 * mouse handlers swap DropdownMenuCss between a hidden class string and one that adds Bootstrap's
 * d-block, which shows the nested menu while the pointer is over the entry.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.Shared
{
    public partial class DropdownMenuItem : ComponentBase
    {
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        [Parameter]
        public string Text { get; set; }

        [Parameter]
        public string SubText { get; set; }

        [Parameter]
        public bool HasSubmenu { get; set; }

        [Parameter]
        public bool ShowCount { get; set; }

        [Parameter]
        public string Icon { get; set; }

        [Parameter]
        public int NotificationCount { get; set; }

        [Parameter]
        public int NewNotificationCount { get; set; }

        [Parameter]
        public string Route { get; set; }

        [Parameter]
        public string IconColor { get; set; } = "bg-secondary";

        [Parameter]
        public string SubTextIcon { get; set; } = "mdi mdi-clock-outline";

        /// <summary>
        /// Starts without d-block, so the nested menu stays hidden until the first mouse-over.
        /// </summary>
        private string DropdownMenuCss = "dropdown-menu";

        private void OnMouseOver(MouseEventArgs e)
        {
            DropdownMenuCss = "dropdown-menu d-block";
            // StateHasChanged asks for a re-render so the new class takes effect. Each handler
            // only sets one of two fixed strings, so repeated events leave the same value.
            StateHasChanged();
        }

        private void OnMouseOut(MouseEventArgs e)
        {
            DropdownMenuCss = "dropdown-menu";
            StateHasChanged();
        }
    }
}
