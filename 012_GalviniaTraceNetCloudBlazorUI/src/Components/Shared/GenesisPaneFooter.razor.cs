/*
 * Code-behind for a pane footer that takes optional child content and an extra CSS class.
 */
using Microsoft.AspNetCore.Components;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.Shared
{
    public partial class GenesisPaneFooter : ComponentBase
    {
        [Parameter]
        public RenderFragment? ChildContent { get; set; }

        [Parameter]
        public string Class { get; set; }
    }
}
