/*
 * Renders one status change of a named service as a full-width row. The name comes first and the
 * change time sits on the right. Below them are three equal flex columns: the previous status
 * icon, an arrow and the current status icon. All four values arrive as parameters and are shown
 * as given, and GetStatusImage turns each status into an image file name.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Server.ProtectedBrowserStorage;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.Shared
{
    public class ServiceHistory : ComponentBase
    {
        [Parameter]
        public string Name { get; set; }
        [Parameter]
        public string CurrentStatus { get; set; }
        [Parameter]
        public string PreviousStatus { get; set; }
        [Parameter]
        public string TimeOfChange { get; set; }
        [Inject]
        private ProtectedLocalStorage BrowserStorage { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // A button element with a default cursor and no outline serves as a styled container;
            // no click handler is attached.
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "class", "service-history");
            builder.AddAttribute(2, "style", "width:90%; cursor: default; outline: none; border: none;  border-bottom: 2px solid #d9d9d9; padding: 10px 18px 10px 18px; transition: 0.4s; background-color: #fff; text-align: left");
            builder.AddContent(3, Name);
            builder.AddMarkupContent(4, "\r\n\t");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "style", "float: right");
            builder.AddContent(7, TimeOfChange);
            builder.CloseElement();
            builder.AddMarkupContent(8, "\r\n\t");
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "row");
            builder.AddAttribute(11, "style", "display: flex; padding-top: 10px; text-align: center");
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "column");
            builder.AddAttribute(14, "style", "flex: 33.33%;");
            // The status text only selects an image name from a fixed set, so the raw status never
            // enters the markup string and the page shows it only as a picture.
            builder.AddMarkupContent(15, $"<img src=\"/images/{GetStatusImage(PreviousStatus)}.png\" style=\"width:40px; height: 40px\">");
            builder.CloseElement();
            builder.AddMarkupContent(16, "\r\n\t\t");
            builder.AddMarkupContent(17, "<div class=\"column\" style=\"flex: 33.33%;\"><img src=\"/images/arrow-symbol.png\" alt=\"arrow\" style=\"width:40px; height: 40px\"></div>\r\n\t\t");
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "column");
            builder.AddAttribute(20, "style", "flex: 33.33%;");
            builder.AddMarkupContent(21, $"<img src=\"/images/{GetStatusImage(CurrentStatus)}.png\" style=\"width:40px; height: 40px\">");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        private static string GetStatusImage(string status)
        {
            // The grouping here differs from ServiceHealthButton. Paused, PausePending and
            // StopPending show as off, ContinuePending and StartPending show as running, and there
            // is no pause image. Anything else, including null, falls to service-pending. For
            // example, a change from StartPending to Stopped shows running, arrow, off.
            return status switch
            {
                "Stopped" or "Paused" or "PausePending" or "StopPending" => "service-off",
                "OK" or "ContinuePending" or "StartPending" => "service-running",
                _ => "service-pending"
            };
        }
    }
}
