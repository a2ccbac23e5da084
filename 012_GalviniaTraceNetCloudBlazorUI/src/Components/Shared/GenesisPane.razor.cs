/*
 * Code-behind for a pane container that takes a title, an extra CSS class and the child content it
 * wraps.
 */
using Microsoft.AspNetCore.Components;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.Shared
{
    public partial class GenesisPane : ComponentBase
    {
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        [Parameter]
        public string Title { get; set; }

        [Parameter]
        public string Class { get; set; }
    }
}
