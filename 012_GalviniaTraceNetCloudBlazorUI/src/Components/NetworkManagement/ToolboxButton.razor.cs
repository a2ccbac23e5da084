/*
 * Renders one toolbox entry: an icon and a name inside a div that can be dragged and clicked. Its
 * CSS classes combine fixed toolbox classes, CssClass and dragClass. Every drag and click event is
 * sent to a parameterless handler in the base class.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.NetworkManagement
{
    /// <summary>
    /// Code-behind for the ToolboxButton Razor component.
    /// </summary>
    public class ToolboxButton : ToolboxButtonBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            // C# string concatenation treats a null CssClass or dragClass as empty, leaving just
            // extra spaces.
            builder.AddAttribute(1, "class", "toolbox-item d-flex align-items-center " + CssClass + " " + dragClass);
            builder.AddAttribute(2, "title", Title);
            // bool.ToString gives "True" or "False". HTML compares enumerated attribute values
            // case-insensitively, so both work.
            builder.AddAttribute(3, "draggable", Draggable.ToString());
            // This inline script cancels dragover. Browsers require that before an element will
            // accept a drop, so ondrop would not fire without it.
            builder.AddAttribute(4, "ondragover", "event.preventDefault();");
            // The handlers are Actions, so the DragEventArgs and MouseEventArgs are not passed to
            // them.
            builder.AddAttribute(5, "ondragstart", EventCallback.Factory.Create<DragEventArgs>(this, (Action)HandleDragStart));
            builder.AddAttribute(6, "ondragend", EventCallback.Factory.Create<DragEventArgs>(this, (Action)HandleDragEnd));
            builder.AddAttribute(7, "ondragenter", EventCallback.Factory.Create<DragEventArgs>(this, (Action)HandleDragEnter));
            builder.AddAttribute(8, "ondragleave", EventCallback.Factory.Create<DragEventArgs>(this, (Action)HandleDragLeave));
            builder.AddAttribute(9, "ondrop", EventCallback.Factory.Create<DragEventArgs>(this, (Action)HandleDrop));
            builder.AddAttribute(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, (Action)HandleClick));
            builder.OpenElement(11, "span");
            builder.AddAttribute(12, "class", Icon);
            builder.AddAttribute(13, "style", "font-size: 1rem; line-height: 1");
            builder.CloseElement();
            builder.AddMarkupContent(14, "\r\n    ");
            builder.OpenElement(15, "span");
            builder.AddAttribute(16, "class", "toolbox-item-title");
            builder.AddContent(17, Name);
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
