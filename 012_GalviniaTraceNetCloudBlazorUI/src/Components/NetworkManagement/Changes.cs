/*
 * Renders pending network changes as a definition list, grouped by node. Each node that has
 * changes gets a header with its type icon and name. Each change under it gets an entry with the
 * change's icon, its message, a status icon and any error text. While the component's own
 * UpdatingStatus is None, a change that is still Waiting shows a clickable undo icon instead of a
 * plain status icon, and that icon calls OnUndoClicked. NetworkChanges, UpdatingStatus and
 * OnUndoClicked are inherited members, so the list reflects whatever state the base class holds at
 * render time.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;
using Galvinia.TraceNetCloud.BlazorUI.Helper;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using System.Linq;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.NetworkManagement
{
    public class Changes : ChangesBase
    {

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex flex-column  ml-4");
            builder.AddAttribute(2, "style", "padding-right: 5px; height: 100%;");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "style", "padding-right: 5px; height: 100%;");
            builder.OpenElement(5, "dl");
            // Sequence numbers stay fixed inside the loops because they identify positions in the
            // code, not items. Blazor diffs repeated items at the same sequence number in order.
            foreach (var node in NetworkChanges.Nodes)
            {
                // Nodes without changes are skipped, so no header is rendered with nothing under
                // it.
                if (!node.Changes.Any())
                    continue;

                builder.OpenElement(6, "dt");
                builder.OpenElement(7, "span");
                builder.AddAttribute(8, "class", NetworkHelper.GetIconByType(node.NodeType) + " mr-1 text-secondary");
                builder.AddAttribute(9, "style", "font-size: 18px;");
                builder.CloseElement();
                builder.AddMarkupContent(10, "\r\n                        ");
                builder.OpenElement(11, "span");
                builder.AddAttribute(12, "class", "text-secondary");
                builder.AddContent(13, node.NodeName);
                builder.CloseElement();
                builder.CloseElement();

                foreach (INetworkChange change in node.Changes)
                {
                    builder.OpenElement(14, "dd");
                    builder.AddAttribute(15, "class", "mx-3 align-items-center");
                    builder.OpenElement(16, "div");
                    builder.AddAttribute(17, "class", "d-flex align-items-top");
                    builder.OpenElement(18, "span");
                    builder.AddAttribute(19, "class", change.Icon + " mdi-18px");
                    builder.AddAttribute(20, "style", "line-height:1.2");
                    builder.CloseElement();
                    builder.AddMarkupContent(21, "\r\n                                ");
                    builder.OpenElement(22, "div");
                    builder.AddAttribute(23, "class", "mx-2 w-100");
                    builder.AddContent(24, change.Message);
                    builder.CloseElement();
                    builder.AddMarkupContent(25, "\r\n                                ");
                    builder.OpenElement(26, "div");
                    builder.AddAttribute(27, "style", "width:20px;height:20px;cursor:pointer;line-height:1.2");
                    // Undo is offered only when no update is running overall and this particular
                    // change is still waiting. In every other case the status slot shows an icon
                    // for the change's own status and takes no clicks.
                    if (UpdatingStatus == UpdatingStatus.None && change.UpdatingStatus == UpdatingStatus.Waiting)
                    {
                        builder.OpenElement(28, "span");
                        builder.AddAttribute(29, "class", NetworkHelper.NetworkUpdateIcon(UpdatingStatus.None) + " mdi-18px");
                        // C# foreach gives each iteration its own change variable, so every icon's
                        // lambda undoes the change it was rendered for.
                        builder.AddAttribute(30, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnUndoClicked(change)));
                        builder.CloseElement();
                    }
                    else
                    {
                        builder.OpenElement(31, "span");
                        builder.AddAttribute(32, "class", NetworkHelper.NetworkUpdateIcon(change.UpdatingStatus) + " mdi-18px");
                        builder.CloseElement();
                    }
                    builder.CloseElement();
                    builder.CloseElement();

                    // The error row is added only for a non-blank message, so whitespace-only
                    // errors show nothing.
                    if (!string.IsNullOrWhiteSpace(change.ErrorMessage))
                    {
                        builder.OpenElement(33, "div");
                        builder.AddAttribute(34, "class", "d-block text-danger");
                        builder.AddAttribute(35, "style", "margin-left: 20px;");
                        builder.AddMarkupContent(36, "<span class=\"mdi mdi-alert mdi-18px mr-1\"></span>");
                        builder.AddContent(37, change.ErrorMessage);
                        builder.CloseElement();
                    }
                    // Closes the dd element after the optional error row, so the error stays
                    // inside the same entry as its change.
                    builder.CloseElement();
                }
            }
            // Closes, in order, the dl, the inner div and the outer div opened at the top.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
