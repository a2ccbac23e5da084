/*
 * Renders one node that has no assignment yet, as a row that can be indented. The row holds an
 * optional Ping button, a drag zone with icon and name, and a communication-error marker. Whether
 * a node can be dragged comes from NetworkHelper.IsDraggable. Drag start and end go to handlers in
 * the base class. The Ping button appears only for external ids that EmbryxIdHelper.IsDuoBridgeId
 * accepts.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Galvinia.TraceNetCloud.BlazorUI.Helper;
using Galvinia.TraceNetCloud.Dalrevik;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.NetworkManagement
{
    /// <summary>
    /// Code-behind for the UnassignedNode Razor component.
    /// </summary>
    public class UnassignedNode : UnassignedNodeBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            // An empty class string leaves an unindented node flush left.
            builder.AddAttribute(1, "class", Indent ? "ml-4" : string.Empty);
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "d-flex align-items-center");
            // Only nodes whose ExternalId passes IsDuoBridgeId get a Ping button, which opens the
            // ping modal. Other nodes render the row without it.
            if (EmbryxIdHelper.IsDuoBridgeId(this.Data.ExternalId))
            {
                builder.OpenElement(4, "button");
                builder.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, (Action)OpenPingModal));
                builder.AddAttribute(6, "style", "font-size: 12px; z-index: 1; margin: 2px; margin-right:15px");
                builder.AddContent(7, "Ping");
                builder.CloseElement();
            }
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "dropzone");
            // The node's data decides whether it can be dragged. The bool becomes "True" or
            // "False", which HTML accepts regardless of case.
            builder.AddAttribute(10, "draggable", NetworkHelper.IsDraggable(this.Data).ToString());
            // The HighlightClass value goes into the inline style attribute, not the class list.
            builder.AddAttribute(11, "style", HighlightClass);
            builder.AddAttribute(12, "ondragstart", EventCallback.Factory.Create<DragEventArgs>(this, (Action)HandleDragStart));
            builder.AddAttribute(13, "ondragend", EventCallback.Factory.Create<DragEventArgs>(this, (Action)HandleDragEnd));
            builder.OpenElement(14, "span");
            builder.AddAttribute(15, "class", Icon + " mr-2");
            builder.AddAttribute(16, "style", "font-size: 20px; line-height: 1");
            builder.CloseElement();
            builder.AddMarkupContent(17, "\r\n        ");
            builder.OpenElement(18, "span");
            builder.AddAttribute(19, "class", "text-truncate pr-2");
            builder.AddAttribute(20, "style", TextStyle);
            builder.AddContent(21, this.Data.Name);
            builder.CloseElement();
            builder.AddMarkupContent(22, "\r\n        ");
            builder.OpenElement(23, "span");
            // When CommError is false, the span keeps only its spacing classes and fixed 24px
            // width. That holds the layout steady, and the tooltip is still set.
            builder.AddAttribute(24, "class", "mdi " + (this.Data.CommError ? "mdi-message-alert-outline text-danger" : "") + " px-1 ml-auto");
            builder.AddAttribute(25, "style", "width:24px");
            builder.AddAttribute(26, "title", "Communication Issues: Messages not received");
            builder.CloseElement();
            // These three closes end the drag zone, the flex row and the outer indent div, in that
            // order.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
