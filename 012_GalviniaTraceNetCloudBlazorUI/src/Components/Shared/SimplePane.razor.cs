/*
 * Renders a titled box: a column wrapper sized by Width and the margins, a heading line holding
 * Title, and a box-pane body holding ChildContent.
 */
using Microsoft.AspNetCore.Components;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.Shared
{
    public class SimplePane : ComponentBase
    {
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        [Parameter]
        public string Title { get; set; }

        [Parameter]
        public bool FullHeight { get; set; }

        [Parameter]
        public string Width { get; set; } = "500px";

        [Parameter]
        public string MarginBottom { get; set; } = "0";

        [Parameter]
        public string MarginRight { get; set; } = "20px";

        [Parameter]
        public bool FlexGrow { get; set; } = true;

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // FullHeight adds h-100 to both the wrapper and the body; FlexGrow left true adds no
            // classes, while false makes the body a column that does not grow.
            string heightClass = FullHeight ? "h-100" : "";
            string growClass = FlexGrow ? "" : "d-flex flex-column flex-grow-0";

            // The sequence numbers identify frames for Blazor's diffing and stay fixed literals.
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "d-flex flex-column " + heightClass);
            // Width and margin values are inserted verbatim into CSS, so they need their units, as
            // in the default 500px.
            __builder.AddAttribute(2, "style", $"width: {Width}; margin-bottom: {MarginBottom}; margin-right: {MarginRight};");

            __builder.OpenElement(3, "div");
            __builder.AddAttribute(4, "class", "h5 mb-1");
            __builder.AddContent(5, Title);
            __builder.CloseElement();

            __builder.AddMarkupContent(6, "\r\n    ");

            __builder.OpenElement(7, "div");
            __builder.AddAttribute(8, "class", $"box-pane {growClass} {heightClass}");
            __builder.AddContent(9, ChildContent);
            __builder.CloseElement();

            __builder.CloseElement();
        }
    }
}
