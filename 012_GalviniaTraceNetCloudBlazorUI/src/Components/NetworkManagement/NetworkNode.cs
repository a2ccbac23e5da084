/*
 * Renders one node of a network tree and, recursively, its children, each child becoming another
 * NetworkNode that NetworkTemplate renders from Data.Children. A node flagged skipDisplay draws
 * nothing of its own but still renders its children. Otherwise it draws a row with optional
 * collapse, refresh and alert controls, name, status and firmware badges, and a
 * communication-error icon, and wires click and drag-and-drop events to the base class handlers.
 * Every child receives this node's DraggedItem and delegates to this instance's OnTreeNodeClick,
 * OnTreeNodeDragStart, OnTreeNodeDrop and UpdateCache, so events raised at any depth call these
 * same methods.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Galvinia.TraceNetCloud.BlazorUI.Components.Shared;
using Galvinia.TraceNetCloud.BlazorUI.Models;

/// <summary>
/// Component for the network node.
/// </summary>
namespace Galvinia.TraceNetCloud.BlazorUI.Components.NetworkManagement
{
    /// <summary>
    /// Network node component.
    /// </summary>
    public class NetworkNode : NetworkNodeBase
    {
        /// <summary>
        /// Builds the render tree.
        /// </summary>
        /// <param name="__builder">Render tree builder.</param>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // The early return skips all row markup. This branch uses sequence numbers 0 to 10 and
            // the row uses 11 onward, so the render-tree diff never confuses frames from the two
            // branches.
            if (Data.skipDisplay)
            {
                // Passthrough mode: hide this node's row but still render its children.
                RenderFragment<NodeData> passthroughTemplate = child => childBuilder =>
                {
                    // The icon is resolved per child from its Category, not inherited from this
                    // node's Icon.
                    var NodeIcon = Galvinia.TraceNetCloud.BlazorUI.Helper.NetworkHelper.GetIconByCategory(child.Category);
                    childBuilder.OpenComponent<NetworkNode>(3);
                    childBuilder.AddComponentParameter(4, "Data", child);
                    childBuilder.AddComponentParameter(5, "Icon", NodeIcon);
                    childBuilder.AddComponentParameter(6, "DraggedItem", DraggedItem);
                    // These delegates bind to this instance's methods, so a child's click, drag
                    // start, drop and cache update call back into its parent.
                    childBuilder.AddComponentParameter(7, "OnClick", new Action<NodeData>(OnTreeNodeClick));
                    childBuilder.AddComponentParameter(8, "OnDragStart", new Action<NodeData>(OnTreeNodeDragStart));
                    childBuilder.AddComponentParameter(9, "OnDrop", new Action<NodeData, NodeData>(OnTreeNodeDrop));
                    childBuilder.AddComponentParameter(10, "OnUpdateCache", new Action<NodeData>(UpdateCache));
                    childBuilder.CloseComponent();
                };

                // The children are handed to NetworkTemplate together with the per-child template
                // above, instead of being looped over here.
                __builder.OpenComponent<NetworkTemplate<NodeData>>(0);
                __builder.AddComponentParameter(1, "Items", Data.Children);
                __builder.AddComponentParameter(2, "NetworkTemplateItem", passthroughTemplate);
                __builder.CloseComponent();
                return;
            }

            // If ShowOnFilter is false or the node is a Limiter, nothing is rendered, not even its
            // children.
            if (Data.ShowOnFilter && Data.Type != Enumerations.NodeType.Limiter)
            {
                __builder.OpenElement(11, "div");
                // With Indent set, the 1rem left margin is taken back out of the width so the row
                // does not overflow its container. Without it, only a bottom margin separates the
                // node.
                __builder.AddAttribute(12, "style", Indent ? "margin-left:1rem; width:calc(100% - 1rem);" : "margin-bottom:1rem;");
                __builder.AddAttribute(13, "class", "network-node");
                __builder.AddAttribute(14, "tabindex", "0");

                // Collapse Button
                if (Data.HasChildren && Data.Type != Enumerations.NodeType.Site)
                {
                    // The toggle appears only for nodes that have children and are not Sites.
                    __builder.OpenElement(15, "div");
                    __builder.AddAttribute(16, "class", "collapse-btn");
                    __builder.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCollapseClick));
                    // Stopping propagation keeps a collapse click from also reaching click
                    // handlers on enclosing elements.
                    __builder.AddEventStopPropagationAttribute(18, "onclick", true);
                    __builder.AddAttribute(19, "tabindex", "0");
                    __builder.OpenElement(20, "span");
                    // collapseCss supplies the icon class that reflects the current collapsed
                    // state.
                    __builder.AddAttribute(21, "class", collapseCss);
                    __builder.AddAttribute(22, "style", "font-size: 1rem; line-height: initial;");
                    __builder.CloseElement();
                    __builder.CloseElement();
                }

                // Refresh Button
                if (Data.Category == Enumerations.NodeCategory.Controller && Data.Type != Enumerations.NodeType.SteamController)
                {
                    // Only controllers get the refresh button, except SteamController types.
                    __builder.OpenComponent<StatusIconButton>(23);
                    __builder.AddComponentParameter(24, "Name", Data.Name);
                    __builder.AddComponentParameter(25, "Status", Data.Status);
                    __builder.AddComponentParameter(26, "OnRefreshAction", new Action(OnRefreshClick));
                    __builder.CloseComponent();
                }

                if (Data.Alert)
                {
                    __builder.OpenElement(27, "div");
                    __builder.AddAttribute(28, "class", "status-icon-button");
                    __builder.OpenElement(29, "span");
                    __builder.AddAttribute(30, "class", "mdi mdi-alert-outline text-danger help vertical-text-top");
                    __builder.AddAttribute(31, "title", Data.AlertMessage);
                    __builder.CloseElement();
                    __builder.CloseElement();
                }

                __builder.OpenElement(32, "div");
                // The class list is concatenated from several conditions. For example, an alerted
                // controller with Pending false yields HighlightClass, "dropzone-alert",
                // "controller", "align-items-center", then dropClass, with empty slots leaving
                // extra spaces.
                __builder.AddAttribute(33, "class", HighlightClass + " " + (Data.Alert ? "dropzone-alert" : "dropzone") + " " + (Data.Category == Enumerations.NodeCategory.Controller ? "controller" : "") + " align-items-center " + dropClass + " " + (Pending ? "not-allowed" : "") + " display:inline-block");
                __builder.AddAttribute(34, "draggable", Draggable);
                // Cancelling dragover in the browser is what lets the element accept a drop.
                // Without it, the ondrop handler below would not fire.
                __builder.AddAttribute(35, "ondragover", "event.preventDefault();");
                __builder.AddAttribute(36, "ondragstart", EventCallback.Factory.Create<DragEventArgs>(this, HandleDragStart));
                __builder.AddAttribute(37, "ondrop", EventCallback.Factory.Create<DragEventArgs>(this, HandleDrop));
                __builder.AddAttribute(38, "ondragenter", EventCallback.Factory.Create<DragEventArgs>(this, HandleDragEnter));
                __builder.AddAttribute(39, "ondragleave", EventCallback.Factory.Create<DragEventArgs>(this, HandleDragLeave));
                __builder.AddAttribute(40, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleClick));

                __builder.OpenElement(41, "span");
                // Any PendingChanges above zero colours the icon with text-warning.
                __builder.AddAttribute(42, "class", Icon + " " + (Data.PendingChanges > 0 ? "text-warning" : "") + " mr-2");
                __builder.AddAttribute(43, "style", "font-size: .8rem; line-height: 1");
                __builder.AddAttribute(44, "tabindex", "0");
                __builder.CloseElement();
                __builder.AddMarkupContent(45, "\r\n\r\n            ");

                __builder.OpenElement(46, "span");
                __builder.AddAttribute(47, "class", "text-truncate pr-2 mr-1");
                __builder.AddAttribute(48, "title", Data.Name + " " + Data.Status.ToString());
                __builder.AddAttribute(49, "tabindex", "0");
                // Controllers show their address before the name. For example, Address 12 produces
                // "12: " followed by a space and the name.
                __builder.AddContent(50, Data.Category == Enumerations.NodeCategory.Controller ? $"{Data.Address}: " : "");
                __builder.AddContent(51, " ");
                // highlightedName comes from the base class and is added as content, not markup.
                __builder.AddContent(52, highlightedName);
                __builder.CloseElement();

                if (Data.Status == Enumerations.NetworkItemStatus.New)
                {
                    __builder.AddMarkupContent(53, "<span class=\"badge badge-info mr-1\" style=\"font-size: 12px;\" tabindex=\"0\">NEW</span>");
                }

                // The updating badge and bar need a non-blank pending version that differs from
                // the current one, and a progress string that is neither "100" nor "0". For
                // example, pending "2.1", current "2.0" and progress "45" give "Updating: v2.1"
                // and a bar at 45% width.
                if (!string.IsNullOrWhiteSpace(Data.PendingFirmwareVersion) && Data.FirmwareVersion != Data.PendingFirmwareVersion && Data.FirmwareUpdateProgressPercentage != "100" && Data.FirmwareUpdateProgressPercentage != "0")
                {
                    __builder.OpenElement(54, "span");
                    __builder.AddAttribute(55, "class", "badge badge-warning mr-1 d-inline-flex");
                    __builder.AddAttribute(56, "style", "font-size: 12px; z-index: 100;");
                    __builder.AddAttribute(57, "title", "Updating to version " + Data.PendingFirmwareVersion);
                    __builder.AddAttribute(58, "tabindex", "0");
                    __builder.AddContent(59, "Updating: v" + Data.PendingFirmwareVersion);
                    __builder.CloseElement();
                    __builder.AddMarkupContent(60, "\r\n                ");

                    __builder.OpenElement(61, "div");
                    __builder.AddAttribute(62, "class", "progress firmware-progress w-100 d-flex");
                    __builder.AddAttribute(63, "title", "Progress: " + Data.FirmwareUpdateProgressPercentage + "%");
                    __builder.AddAttribute(64, "tabindex", "0");
                    __builder.OpenElement(65, "div");
                    __builder.AddAttribute(66, "class", "progress-bar");
                    __builder.AddAttribute(67, "role", "progressbar");
                    // The progress string is inserted verbatim into the CSS width, so it is
                    // expected to be a bare number.
                    __builder.AddAttribute(68, "style", "width: " + Data.FirmwareUpdateProgressPercentage + "%; padding: .25em .4em;");
                    __builder.AddAttribute(69, "aria-valuenow", Data.FirmwareUpdateProgressPercentage);
                    __builder.AddAttribute(70, "aria-valuemin", "0");
                    __builder.AddAttribute(71, "aria-valuemax", "100");
                    __builder.AddContent(72, Data.FirmwareUpdateProgressPercentage);
                    __builder.AddMarkupContent(73, "%\r\n                    ");
                    __builder.CloseElement();
                    __builder.CloseElement();
                }

                // This badge is independent of the update badge, so during an update both the
                // current and the pending version are shown.
                if (!string.IsNullOrWhiteSpace(Data.FirmwareVersion))
                {
                    __builder.OpenElement(74, "span");
                    __builder.AddAttribute(75, "class", "badge bg-network-info mr-1 d-inline-flex");
                    __builder.AddAttribute(76, "style", "font-size: 12px;");
                    __builder.AddAttribute(77, "tabindex", "0");
                    __builder.AddContent(78, "v" + Data.FirmwareVersion);
                    __builder.CloseElement();
                }

                // Controllers, Devices and GenesisPanels show their Type name as a badge.
                if (Data.Category == Enumerations.NodeCategory.Controller || Data.Category == Enumerations.NodeCategory.Device || Data.Type == Enumerations.NodeType.GenesisPanel)
                {
                    __builder.OpenElement(79, "span");
                    __builder.AddAttribute(80, "class", "badge bg-network-info mr-1");
                    // The badge is absolutely positioned 24px from the right, leaving room for the
                    // 24px-wide comm-error icon pinned at right 0.
                    __builder.AddAttribute(81, "style", "font-size: 12px; position: absolute; right: 24px; margin: 2px;");
                    __builder.AddAttribute(82, "tabindex", "0");
                    __builder.AddContent(83, Data.Type.ToString());
                    __builder.CloseElement();
                }

                __builder.OpenElement(84, "span");
                // This span is emitted on every render. Only its icon class, taken from
                // CommErrorIcon, varies.
                __builder.AddAttribute(85, "class", "mdi " + CommErrorIcon + " text-danger px-1");
                __builder.AddAttribute(86, "style", "width: 24px; position: absolute; right: 0");
                __builder.AddAttribute(87, "title", "Communication Issues: Messages not received");
                __builder.AddAttribute(88, "tabindex", "0");
                __builder.CloseElement();
                // Closing the draggable, clickable row here keeps the children outside it, so
                // clicks and drops on a child do not bubble into this node's handlers.
                __builder.CloseElement();

                // A collapsed node removes its child components from the tree entirely rather than
                // hiding them.
                if (!Data.Collapsed)
                {
                    RenderFragment<NodeData> childTemplate = child => childBuilder =>
                    {
                        var NodeIcon = Galvinia.TraceNetCloud.BlazorUI.Helper.NetworkHelper.GetIconByCategory(child.Category);
                        // Sequence numbers 92 to 100 are separate from the passthrough template's
                        // 3 to 10.
                        childBuilder.OpenComponent<NetworkNode>(92);
                        childBuilder.AddComponentParameter(93, "Data", child);
                        childBuilder.AddComponentParameter(94, "Icon", NodeIcon);
                        childBuilder.AddComponentParameter(95, "DraggedItem", DraggedItem);
                        childBuilder.AddComponentParameter(96, "OnClick", new Action<NodeData>(OnTreeNodeClick));
                        childBuilder.AddComponentParameter(97, "OnDragStart", new Action<NodeData>(OnTreeNodeDragStart));
                        childBuilder.AddComponentParameter(98, "OnDrop", new Action<NodeData, NodeData>(OnTreeNodeDrop));
                        childBuilder.AddComponentParameter(99, "OnUpdateCache", new Action<NodeData>(UpdateCache));
                        // The error flag accumulates down the tree. If a parent has CommError
                        // true, its child receives true, and so does every descendant below it,
                        // whatever their own CommError.
                        childBuilder.AddComponentParameter(100, "ParentCommError", ParentCommError || Data.CommError);
                        childBuilder.CloseComponent();
                    };

                    __builder.OpenComponent<NetworkTemplate<NodeData>>(89);
                    __builder.AddComponentParameter(90, "Items", Data.Children);
                    __builder.AddComponentParameter(91, "NetworkTemplateItem", childTemplate);
                    __builder.CloseComponent();
                }

                // The outer node div encloses the children, so their blocks are laid out inside
                // this node's block.
                __builder.CloseElement();
            }
        }
    }
}
