/*
 * Renders the network management page as four side-by-side areas: a toolbox of node categories, a
 * searchable network tree with an optional list of unassigned devices, a detail panel for the
 * selected node, and a pane of pending network changes with a Save button. Apart from the injected
 * authorization service, the state and handlers used here come from NetworkManagementBase. Data
 * flows from base properties such as Network, ToolboxItems, SelectedItem and NetworkChanges into
 * child components. User actions come back through the Action and EventCallback delegates passed
 * as parameters. Drag and drop is coordinated through DraggedItem, which is handed to both the
 * drag sources and the drop targets.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System;
using System.Collections.Generic;
using System.Linq;
using Galvinia.TraceNetCloud.BlazorUI.Components.NetworkManagement;
using Galvinia.TraceNetCloud.BlazorUI.Components.Shared;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;
using Galvinia.TraceNetCloud.BlazorUI.Helper;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Controllers.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models;

namespace Galvinia.TraceNetCloud.BlazorUI.Pages
{
    /// <summary>
    /// Opening the page requires the CanAccessOverview policy. Editing controls further down add
    /// role checks on top of that. The second route supplies a LoadFilter route value, which Blazor
    /// binds to a component parameter of that name, so the page opens both with and without that
    /// segment.
    /// </summary>
    [Authorize(Policy = "CanAccessOverview")]
    [Route("/networkmanagement")]
    [Route("/networkmanagement/{LoadFilter}")]
    public class NetworkManagement : NetworkManagementBase
    {
        /// <summary>
        /// Resolved from the dependency injection container when the component is created.
        /// </summary>
        [Inject]
        private IAuthorizationService AuthorizationService { get; set; }

        /// <summary>
        /// The number passed to each builder call is a sequence number that Blazor's diff uses to
        /// match frames between renders. Each one belongs to a single call site and must stay
        /// constant, so a call inside a loop reuses the same number for every item. The two sync
        /// icons use different numbers (124 and 125), so flipping OpenJoinActive replaces that
        /// content rather than patching it.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Outer wrapping flex row that holds the toolbox, network pane, detail panel and
            // changes pane. Every Open call below must be matched by its Close, in order, before
            // this element closes at the end of the method.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex justify-content-center flex-wrap");
            builder.AddAttribute(2, "style", "height: 100%; min-height:fit-content;");

            // Only users in the Admin or Manager role see the toolbox. AuthorizeView treats the
            // comma-separated Roles list as any-of. Other users get no toolbox buttons, so they
            // have no way to start a drag from it. The AuthenticationState context passed to the
            // fragment is not read.
            builder.OpenComponent<AuthorizeView>(3);
            builder.AddComponentParameter(4, "Roles", "Admin, Manager");
            builder.AddAttribute(5, "ChildContent", (RenderFragment<AuthenticationState>)(context => toolbox =>
            {
                toolbox.OpenElement(6, "div");
                toolbox.AddAttribute(7, "class", "d-flex flex-column");
                toolbox.AddAttribute(8, "style", "margin: 10px;");
                toolbox.OpenElement(9, "div");
                toolbox.AddAttribute(10, "class", "toolbox flex flex-column");
                // While saving is true, pointer-events none and half opacity block clicks and
                // drags on every toolbox button without removing them from the page. When saving
                // is false, the empty style leaves the buttons fully interactive.
                toolbox.AddAttribute(11, "style", saving ? "pointer-events: none; opacity: 0.5;" : "");

                // Each button receives the NodeData entry stored in ToolboxItems under its
                // category. ToolboxItems must therefore hold an entry for each of the five
                // categories indexed here. Dragging a button reports that entry to
                // OnToolboxDragStart, and clicking it reports the entry to OnToolboxClick.
                toolbox.OpenComponent<ToolboxButton>(12);
                toolbox.AddComponentParameter(13, "Data", ToolboxItems[NodeCategory.Location]);
                toolbox.AddComponentParameter(14, "Title", "Location");
                toolbox.AddComponentParameter(15, "Icon", NetworkHelper.GetIconByCategory(NodeCategory.Location));
                toolbox.AddComponentParameter(16, "OnDragStart", new Action<NodeData>(OnToolboxDragStart));
                toolbox.AddComponentParameter(17, "OnClick", new Action<NodeData>(OnToolboxClick));
                toolbox.CloseComponent();
                toolbox.AddMarkupContent(18, "\r\n                ");

                toolbox.OpenComponent<ToolboxButton>(19);
                toolbox.AddComponentParameter(20, "Data", ToolboxItems[NodeCategory.Bridge]);
                toolbox.AddComponentParameter(21, "Title", "Bridge");
                toolbox.AddComponentParameter(22, "Icon", NetworkHelper.GetIconByCategory(NodeCategory.Bridge));
                toolbox.AddComponentParameter(23, "OnDragStart", new Action<NodeData>(OnToolboxDragStart));
                toolbox.AddComponentParameter(24, "OnClick", new Action<NodeData>(OnToolboxClick));
                toolbox.CloseComponent();
                toolbox.AddMarkupContent(25, "\r\n                ");

                toolbox.OpenComponent<ToolboxButton>(26);
                toolbox.AddComponentParameter(27, "Data", ToolboxItems[NodeCategory.Panel]);
                toolbox.AddComponentParameter(28, "Title", "Panel");
                toolbox.AddComponentParameter(29, "Icon", NetworkHelper.GetIconByCategory(NodeCategory.Panel));
                toolbox.AddComponentParameter(30, "OnDragStart", new Action<NodeData>(OnToolboxDragStart));
                toolbox.AddComponentParameter(31, "OnClick", new Action<NodeData>(OnToolboxClick));
                toolbox.CloseComponent();
                // The separators visually group Location, Bridge and Panel apart from Controller,
                // and Controller apart from Remove.
                toolbox.AddMarkupContent(32, "\r\n                <hr class=\"toolbox-separator\">\r\n                ");

                toolbox.OpenComponent<ToolboxButton>(33);
                toolbox.AddComponentParameter(34, "Data", ToolboxItems[NodeCategory.Controller]);
                toolbox.AddComponentParameter(35, "Title", "Controller");
                toolbox.AddComponentParameter(36, "Icon", NetworkHelper.GetIconByCategory(NodeCategory.Controller));
                toolbox.AddComponentParameter(37, "OnDragStart", new Action<NodeData>(OnToolboxDragStart));
                toolbox.AddComponentParameter(38, "OnClick", new Action<NodeData>(OnToolboxClick));
                toolbox.CloseComponent();
                toolbox.AddMarkupContent(39, "\r\n                <hr class=\"toolbox-separator\">\r\n                ");

                // Remove acts as a drop target rather than a source. It has Draggable set to false
                // and receives the current DraggedItem. A node dropped onto it is passed to
                // OnRemove, and a click is routed to OnRemoveClick instead of OnToolboxClick. The
                // extra CssClass styles it apart from the other buttons.
                toolbox.OpenComponent<ToolboxButton>(40);
                toolbox.AddComponentParameter(41, "Data", ToolboxItems[NodeCategory.Remove]);
                toolbox.AddComponentParameter(42, "Title", "Remove");
                toolbox.AddComponentParameter(43, "Icon", NetworkHelper.GetIconByCategory(NodeCategory.Remove));
                toolbox.AddComponentParameter(44, "CssClass", "toolbox-remove");
                toolbox.AddComponentParameter(45, "DraggedItem", DraggedItem);
                toolbox.AddComponentParameter(46, "Draggable", false);
                toolbox.AddComponentParameter(47, "OnDragStart", new Action<NodeData>(OnToolboxDragStart));
                toolbox.AddComponentParameter(48, "OnDrop", new Action<NodeData>(OnRemove));
                toolbox.AddComponentParameter(49, "OnClick", new Action<NodeData>(OnRemoveClick));
                toolbox.CloseComponent();

                toolbox.CloseElement();
                toolbox.CloseElement();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(50, "\r\n    ");

            // The network pane contains a header with search, filter toggles, collapse and sync
            // buttons, and a body holding the tree.
            builder.OpenComponent<GenesisPane>(51);
            builder.AddAttribute(52, "ChildContent", (RenderFragment)(pane =>
            {
                pane.OpenComponent<GenesisPaneHeader>(53);
                pane.AddComponentParameter(54, "PaneName", "Network");
                pane.AddComponentParameter(55, "BadgeIcon", "mdi mdi-message-alert-outline text-danger");
                // The caption text appears only when CommErrors is above zero. BadgeValue always
                // carries the count as text, so it reads "0" when there are no errors. The
                // header's loading indicator follows OpenJoinActive, so it shows activity while a
                // sync of new bridges is running.
                pane.AddComponentParameter(56, "Caption", CommErrors > 0 ? "Communication Errors" : "");
                pane.AddComponentParameter(57, "BadgeColor", "text-light badge-secondary");
                pane.AddComponentParameter(58, "Loading", OpenJoinActive);
                pane.AddComponentParameter(59, "BadgeValue", CommErrors.ToString());
                pane.AddComponentParameter(60, "Background", "linear-gradient(#fdfdfd, #dcdfe4);");
                pane.AddAttribute(61, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenElement(62, "div");
                    header.AddAttribute(63, "class", "d-flex ml-2 mr-2 mb-1 align-items-center");
                    header.AddAttribute(64, "style", "margin-top: 10px;");

                    header.OpenElement(65, "div");
                    header.AddAttribute(66, "class", "search-wrapper d-flex");
                    header.AddMarkupContent(67, "<span class=\"icon-append mdi mdi-magnify\"></span>\r\n                    ");
                    header.OpenElement(68, "input");
                    header.AddAttribute(69, "type", "search");
                    header.AddAttribute(70, "id", "searchInput");
                    header.AddAttribute(71, "class", "form-control d-inline-flex input-append");
                    header.AddAttribute(72, "style", "height: 30px");
                    // This is a two-way binding on Filter. BindConverter formats the current
                    // value, and the binder writes the input back on the change event, which fires
                    // when the field is committed rather than on each keystroke.
                    // SetUpdatesAttributeName marks value as the attribute this event updates.
                    // That keeps the element and Filter in step across re-renders.
                    header.AddAttribute(73, "value", BindConverter.FormatValue(Filter));
                    header.AddAttribute(74, "onchange", EventCallback.Factory.CreateBinder(this, value => Filter = value, Filter));
                    header.SetUpdatesAttributeName("value");
                    header.CloseElement();
                    header.CloseElement();

                    // The communication-error filter checkbox exists only when CommErrors is above
                    // zero. Its checked state mirrors FilterCommErrors, but clicking it calls
                    // OnFilterCommErrorsClicked rather than binding the flag directly. Because the
                    // callback is created with this component as receiver, the page re-renders
                    // after the handler runs.
                    if (CommErrors > 0)
                    {
                        header.OpenElement(75, "label");
                        header.AddAttribute(76, "for", "commErrors");
                        header.AddAttribute(77, "class", "btn bg-light p-1 m-0 mr-1 d-flex align-items-center");
                        header.AddAttribute(78, "style", "height: 30px; border:0;");
                        header.AddMarkupContent(79, "<span class=\"mdi mdi-message-alert-outline mr-1 text-danger\" style=\"line-height: 1;\" title=\"Communication Issues: Messages not received\"></span>\r\n                        ");
                        header.OpenElement(80, "input");
                        header.AddAttribute(81, "type", "checkbox");
                        header.AddAttribute(82, "checked", FilterCommErrors);
                        header.AddAttribute(83, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(OnFilterCommErrorsClicked)));
                        header.AddAttribute(84, "id", "commErrors");
                        header.AddAttribute(85, "style", "line-height: 1;");
                        header.CloseElement();
                        header.CloseElement();
                    }

                    // This follows the same pattern as the communication-error toggle. It appears
                    // only when PendingFirmwareUpdates is above zero, mirrors
                    // FilterPendingFirmwareUpdates, and calls OnFilterPendingFirmwareUpdates when
                    // clicked.
                    if (PendingFirmwareUpdates > 0)
                    {
                        header.OpenElement(86, "label");
                        header.AddAttribute(87, "for", "pendingFirmware");
                        header.AddAttribute(88, "class", "btn btn-info p-1 m-0 mr-1 d-flex align-items-center");
                        header.AddAttribute(89, "style", "height: 30px; border:0;");
                        header.AddAttribute(90, "title", "Pending Firmware");
                        header.AddMarkupContent(91, "<span class=\"mdi mdi-upload mr-1\" style=\"line-height: 1;\"></span>\r\n                        ");
                        header.OpenElement(92, "input");
                        header.AddAttribute(93, "type", "checkbox");
                        header.AddAttribute(94, "checked", FilterPendingFirmwareUpdates);
                        header.AddAttribute(95, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(OnFilterPendingFirmwareUpdates)));
                        header.AddAttribute(96, "id", "pendingFirmware");
                        header.AddAttribute(97, "style", "line-height: 1;");
                        header.CloseElement();
                        header.CloseElement();
                    }

                    // The unassigned toggle appears only when UnassignedItems has at least one
                    // entry. Its lambda flips ShowUnassigned in place, and the resulting re-render
                    // shows or hides the unassigned section in the body. If the list empties while
                    // ShowUnassigned is still true, the section stays hidden because the body
                    // checks both conditions.
                    if (UnassignedItems.Any())
                    {
                        header.OpenElement(98, "label");
                        header.AddAttribute(99, "for", "showUnassigned");
                        header.AddAttribute(100, "class", "btn btn-dark p-1 m-0 mr-1 d-flex align-items-center");
                        header.AddAttribute(101, "style", "height: 30px; border:0;");
                        header.AddAttribute(102, "title", "Show Unassigned");
                        header.AddMarkupContent(103, "<span class=\"mdi mdi-help-network mr-1\" style=\"line-height: 1;\"></span>\r\n                        ");
                        header.OpenElement(104, "input");
                        header.AddAttribute(105, "type", "checkbox");
                        header.AddAttribute(106, "checked", ShowUnassigned);
                        header.AddAttribute(107, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(() => ShowUnassigned = !ShowUnassigned)));
                        header.AddAttribute(108, "id", "showUnassigned");
                        header.AddAttribute(109, "style", "line-height: 1;");
                        header.CloseElement();
                        header.CloseElement();
                    }

                    header.OpenElement(110, "button");
                    // The icon and tooltip describe the action a click will take. While
                    // NetworkCollapsed is true the button offers expand-all, otherwise
                    // collapse-all. ToggleCollapse performs the switch.
                    header.AddAttribute(111, "class", "btn btn-dark mdi " + (NetworkCollapsed ? "mdi-expand-all" : "mdi-collapse-all") + " p-1 mr-1");
                    header.AddAttribute(112, "style", "line-height: 1; height: 30px; border:0;");
                    header.AddAttribute(113, "title", NetworkCollapsed ? "Expand all" : "Collapse all");
                    header.AddAttribute(114, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(ToggleCollapse)));
                    header.CloseElement();
                    header.AddMarkupContent(115, "\r\n                ");

                    // The sync button is limited to Admin and Manager, like the toolbox.
                    // ToggleOpenJoin both starts and stops the sync. The tooltip and icon follow
                    // OpenJoinActive: a stop icon while a sync is active, and a sync image
                    // otherwise.
                    header.OpenComponent<AuthorizeView>(116);
                    header.AddComponentParameter(117, "Roles", "Admin, Manager");
                    header.AddAttribute(118, "ChildContent", (RenderFragment<AuthenticationState>)(context => sync =>
                    {
                        sync.OpenElement(119, "button");
                        sync.AddAttribute(120, "class", "btn btn-dark p-1 mr-1");
                        sync.AddAttribute(121, "style", "line-height: 1; height: 30px; border:0;");
                        sync.AddAttribute(122, "title", OpenJoinActive ? "Stop sync" : "Sync new bridges");
                        sync.AddAttribute(123, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(ToggleOpenJoin)));
                        if (OpenJoinActive)
                        {
                            sync.AddMarkupContent(124, "<span class=\"mdi mdi-24px mdi-stop text-danger\"></span>");
                        }
                        else
                        {
                            sync.AddMarkupContent(125, "<img src=\"images/outline_sync_alt_white_24dp.png\" height=\"24\">");
                        }
                        sync.CloseElement();
                    }));
                    header.CloseComponent();

                    header.CloseElement();
                }));
                pane.CloseComponent();
                pane.AddMarkupContent(126, "\r\n        ");

                pane.OpenComponent<GenesisPaneBody>(127);
                // The body height reserves a fixed 133px for the header above it, and the body
                // scrolls when the tree overflows.
                pane.AddComponentParameter(128, "Height", "calc(100% - 133px)");
                pane.AddComponentParameter(129, "Scrollable", true);
                pane.AddAttribute(130, "ChildContent", (RenderFragment)(body =>
                {
                    // While LoadingStatus is anything other than Loaded, a Loading component shows
                    // progress or ErrorMessage and offers ReloadData for a retry. The tree markup
                    // below is still emitted in every status and appears after the Loading
                    // component.
                    if (LoadingStatus != LoadingStatus.Loaded)
                    {
                        body.OpenComponent<Loading>(131);
                        body.AddComponentParameter(132, "LoadingStatus", LoadingStatus);
                        body.AddComponentParameter(133, "ErrorMessage", ErrorMessage);
                        body.AddComponentParameter(134, "ReloadData", new Action(ReloadData));
                        body.CloseComponent();
                    }

                    body.OpenElement(135, "div");
                    body.AddAttribute(136, "class", "d-flex flex-column h-100");
                    body.OpenElement(137, "div");
                    body.AddAttribute(138, "class", "ml-2 mt-2");
                    body.AddAttribute(139, "style", "padding-right: 5px; overflow:auto; flex:4;");

                    // Two cascading values make the selected node's Id and the current Filter
                    // string available to every NetworkNode at any depth without passing them down
                    // by hand. Because SelectedItem.Id is read here, SelectedItem must be non-null
                    // whenever the page renders.
                    body.OpenComponent<CascadingValue<Guid>>(140);
                    body.AddComponentParameter(141, "Value", SelectedItem.Id);
                    body.AddComponentParameter(142, "ChildContent", (RenderFragment)(selected =>
                    {
                        selected.OpenComponent<CascadingValue<string>>(143);
                        selected.AddComponentParameter(144, "Value", Filter);
                        selected.AddComponentParameter(145, "ChildContent", (RenderFragment)(tree =>
                        {
                            // Only the top-level children of Network are rendered at this point,
                            // with Indent false, and NetworkNode handles any deeper levels. An
                            // empty Children list renders an empty tree. Each root receives
                            // Network.CommError as ParentCommError, along with the same click,
                            // drag, drop and cache callbacks.
                            foreach (NodeData g in Network.Children)
                            {
                                tree.OpenComponent<NetworkNode>(146);
                                tree.AddComponentParameter(147, "Data", g);
                                tree.AddComponentParameter(148, "Icon", NetworkHelper.GetIconByCategory(g.Category));
                                tree.AddComponentParameter(149, "Indent", false);
                                tree.AddComponentParameter(150, "DraggedItem", DraggedItem);
                                tree.AddComponentParameter(151, "OnClick", new Action<NodeData>(OnTreeNodeClick));
                                tree.AddComponentParameter(152, "OnDragStart", new Action<NodeData>(OnTreeNodeDragStart));
                                tree.AddComponentParameter(153, "OnDrop", new Action<NodeData, NodeData>(OnTreeNodeDropAsync));
                                tree.AddComponentParameter(154, "OnUpdateCache", new Action<NodeData>(UpdateCache));
                                tree.AddComponentParameter(155, "ParentCommError", Network.CommError);
                                tree.CloseComponent();
                            }
                        }));
                        selected.CloseComponent();
                    }));
                    body.CloseComponent();

                    body.CloseElement();

                    // The unassigned section renders only when there are unassigned items and
                    // ShowUnassigned is true. With flex 1 against the tree's flex 4, the tree gets
                    // four fifths of the column height and this list gets one fifth. Unassigned
                    // nodes receive only a drag-start callback, so they can be dragged out but
                    // take no clicks or drops.
                    if (UnassignedItems.Any() && ShowUnassigned)
                    {
                        body.AddMarkupContent(156, "<hr style=\"margin-right: 16px; margin-left: 16px;\">\r\n                    ");
                        body.OpenElement(157, "div");
                        body.AddAttribute(158, "class", "ml-2");
                        body.AddAttribute(159, "style", "padding-right: 5px; overflow:auto; flex:1;");
                        body.AddMarkupContent(160, "<div class=\"mb-2 ml-2 text-center\" style=\"font-size: 18px;\">Unassigned Devices</div>\r\n                        ");
                        body.OpenElement(161, "div");
                        body.AddAttribute(162, "class", "mb-2");
                        foreach (NodeData c in UnassignedItems)
                        {
                            body.OpenComponent<UnassignedNode>(163);
                            body.AddComponentParameter(164, "Data", c);
                            body.AddComponentParameter(165, "Icon", NetworkHelper.GetIconByCategory(c.Category));
                            body.AddComponentParameter(166, "Indent", false);
                            body.AddComponentParameter(167, "OnDragStart", new Action<NodeData>(OnTreeNodeDragStart));
                            body.CloseComponent();
                        }
                        body.CloseElement();
                        body.CloseElement();
                    }

                    body.CloseElement();
                }));
                pane.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(168, "\r\n    ");

            // The detail panel receives the selected node and the pending edit collections: RTDs
            // to add and remove, updated circuit settings and updated settings. It also receives
            // the callbacks that record further edits. OnNetworkStopFirmwareRefresh is an
            // EventCallback bound to Refresh, so it re-renders this page once the handler
            // finishes.
            builder.OpenComponent<NodeDetail>(169);
            builder.AddComponentParameter(170, "SelectedItem", SelectedItem);
            builder.AddComponentParameter(171, "RtdsToAdd", RtdsToAdd);
            builder.AddComponentParameter(172, "RtdsToRemove", RtdsToRemove);
            builder.AddComponentParameter(173, "UpdatedCircuitSettings", UpdatedCircuitSettings);
            builder.AddComponentParameter(174, "UpdatedSettings", UpdatedSettings);
            builder.AddComponentParameter(175, "UpdateSetting", new Action<ConfigurationSetting, string>(UpdateSetting));
            builder.AddComponentParameter(176, "RenameCircuit", new Action<CircuitSetting, string>(RenameCircuit));
            builder.AddComponentParameter(177, "UpdateCircuitSerialNumber", new Action<CircuitSetting, string>(UpdateCircuitSerialNumber));
            builder.AddComponentParameter(178, "UpdateMapping", new Action<ConfigurationSetting, Dictionary<Guid, List<Guid>>, Dictionary<Guid, List<Guid>>, string>(UpdateMapping));
            builder.AddComponentParameter(179, "OnNetworkStopFirmwareRefresh", EventCallback.Factory.Create(this, new Action(Refresh)));
            builder.AddComponentParameter(180, "CardManagementOperationIsProcessing", CardManagementOperationIsProcessing);
            // Blazor assigns the captured reference after the component has rendered, so
            // NodeDetailComponent is null until the first render completes. The same timing
            // applies to the Changes capture below.
            builder.AddComponentReferenceCapture(181, component => NodeDetailComponent = (NodeDetail)component);
            builder.CloseComponent();
            builder.AddMarkupContent(182, "\r\n    ");

            builder.OpenComponent<GenesisPane>(183);
            builder.AddAttribute(184, "ChildContent", (RenderFragment)(pane =>
            {
                pane.OpenComponent<GenesisPaneHeader>(185);
                pane.AddComponentParameter(186, "PaneName", "Network Changes");
                pane.CloseComponent();
                pane.AddMarkupContent(187, "\r\n        ");

                pane.OpenComponent<GenesisPaneBody>(188);
                pane.AddComponentParameter(189, "Scrollable", true);
                pane.AddAttribute(190, "ChildContent", (RenderFragment)(body =>
                {
                    // This lists NetworkChanges along with the overall SaveChangesStatus, and each
                    // entry can be reverted through UndoChange.
                    body.OpenComponent<Changes>(191);
                    body.AddComponentParameter(192, "NetworkChanges", NetworkChanges);
                    body.AddComponentParameter(193, "UpdatingStatus", SaveChangesStatus);
                    body.AddComponentParameter(194, "UndoChange", new Action<INetworkChange>(UndoChange));
                    body.AddComponentReferenceCapture(195, component => Changes = (Changes)component);
                    body.CloseComponent();
                }));
                pane.CloseComponent();
                pane.AddMarkupContent(196, "\r\n\r\n        ");

                pane.OpenElement(197, "div");
                pane.AddAttribute(198, "class", "ml-auto mt-2 mr-4");
                pane.AddAttribute(199, "style", "height: 50px");
                // The Save button is limited to Admin and Manager. Other users see the change list
                // but cannot commit it.
                pane.OpenComponent<AuthorizeView>(200);
                pane.AddComponentParameter(201, "Roles", "Admin, Manager");
                pane.AddAttribute(202, "ChildContent", (RenderFragment<AuthenticationState>)(context => save =>
                {
                    save.OpenElement(203, "button");
                    save.AddAttribute(204, "class", "btn btn-dark");
                    // The button is disabled when no change in any node is Waiting. Because All
                    // returns true on an empty sequence, it is also disabled when there are no
                    // nodes or changes at all. For example, with node A holding one Updated change
                    // and node B one Waiting change, B fails the inner All, the outer All is
                    // false, and the button is enabled.
                    save.AddAttribute(205, "disabled", NetworkChanges.Nodes.All(n => n.Changes.All(c => c.UpdatingStatus != UpdatingStatus.Waiting)));
                    save.AddAttribute(206, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(OnSaveClicked)));
                    save.OpenElement(207, "span");
                    // The icon switches to a small spinner while SaveChangesStatus is Updating,
                    // and shows the save icon in every other status.
                    save.AddAttribute(208, "class", (SaveChangesStatus == UpdatingStatus.Updating ? "spinner-border spinner-border-sm" : "mdi mdi-content-save") + " mr-1");
                    save.CloseElement();
                    save.AddMarkupContent(209, "\r\n                    Save\r\n                ");
                    save.CloseElement();
                }));
                pane.CloseComponent();
                pane.CloseElement();
            }));
            builder.CloseComponent();

            // This closes the outer flex row opened at the start of the method, which balances the
            // render tree.
            builder.CloseElement();
        }
    }
}
