/*
 * Code-behind for a logout menu entry with text, sub-text and icon parameters. It uses the same
 * icon-colour and sub-text icon defaults as DropdownMenuItem.
 */
using Microsoft.AspNetCore.Components;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.Shared
{
    public partial class LogoutDropdownMenuItem : ComponentBase
    {
        [Parameter]
        public string Text { get; set; }

        [Parameter]
        public string SubText { get; set; }

        [Parameter]
        public string Icon { get; set; }

        [Parameter]
        public string IconColor { get; set; } = "bg-secondary";

        [Parameter]
        public string SubTextIcon { get; set; } = "mdi mdi-clock-outline";

        /// <summary>
        /// Supplied by dependency injection. The property is private, so only this component's own
        /// code and markup can use it.
        /// </summary>
        [Inject]
        NavigationManager NavigationManager { get; set; }
    }
}
