/*
 * Renders a fixed 768 by 1280 pixel card around the caller's child content, with the Background
 * parameter appended to the end of the inline style.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.Shared
{
    public class Pane : ComponentBase
    {
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        [Parameter]
        public string Background { get; set; } = "linear-gradient(white 20%, #dcdfe4);";

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "card m-2 p-0 pane");
            builder.AddAttribute(2, "style", "width: 768px; height: 1280px; background: " + Background);
            builder.AddContent(3, ChildContent);
            builder.CloseElement();
        }
    }
}
