/*
 * Generic list component: the parent passes a read-only list of items and a template that takes
 * one TItem.
 */
using Microsoft.AspNetCore.Components;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.Shared
{
    public partial class NetworkTemplate<TItem> : ComponentBase
    {
        [Parameter]
        public RenderFragment<TItem> NetworkTemplateItem { get; set; }

        [Parameter]
        public IReadOnlyList<TItem> Items { get; set; }
    }
}
