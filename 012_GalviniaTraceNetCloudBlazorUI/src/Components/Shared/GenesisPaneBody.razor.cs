/*
 * Code-behind for a pane body that takes a scrollable flag, a height string that defaults to
 * empty, and optional child content.
 */
using Microsoft.AspNetCore.Components;
using ServiceStack;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.Shared
{
    public partial class GenesisPaneBody : ComponentBase
    {
        [Parameter]
        public bool Scrollable { get; set; }

        [Parameter]
        public RenderFragment? ChildContent { get; set; }

        [Parameter]
        public string Height { get; set; } = string.Empty;
    }
}
