/*
 * Renders either a lock-out/tag-out warning banner with a link that opens the locked-out circuits
 * modal, or an empty zero-height placeholder, depending on the barVisible flag inherited from
 * WarningBarBase.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.Shared
{
    public class WarningBar : WarningBarBase
    {
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            if (barVisible)
            {
                __builder.OpenElement(0, "div");

                __builder.AddAttribute(1, "class", "yellow-bar slide-down alert alert-warning");

                __builder.AddAttribute(2, "style", "margin: 0px;");

                __builder.OpenElement(3, "div");

                __builder.AddAttribute(4, "style", "text-align:center; padding-top:5px;");
                __builder.OpenElement(5, "p");
                // The trailing line break and spaces are kept as markup between the message text
                // and the link.
                __builder.AddMarkupContent(6, "Circuit Lock out/ Tag out recently changed. Ensure circuit is physically disabled before performing maintenance: \r\n                ");
                __builder.OpenElement(7, "a");
                __builder.AddAttribute(8, "style", "text-decoration:underline; color: blue");

                // Clicking the link calls OpenLockedOutCircuitsModal, which is defined in
                // WarningBarBase.
                __builder.AddAttribute(9, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, OpenLockedOutCircuitsModal));
                __builder.AddContent(10, "Locked Out Circuits");
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
                
                __builder.CloseElement();
            }
            else
            {
                // The hidden branch uses sequence 11, distinct from every frame in the visible
                // branch, so the diff can tell the two layouts apart.
                __builder.AddMarkupContent(11, "<div style=\"height:0px;\"></div>");
            }
        }
    }
}
