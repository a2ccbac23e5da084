/*
 * Renders the details pane for the selected network node. The pane has a header with an edit badge
 * and a registration-failure caption. Its scrollable body shows a loading or error placeholder
 * until data has loaded. After that it shows a settings form, a collapsible circuit list, an RTD
 * mapping button and role-restricted device actions. State such as SelectedItem, Settings and
 * UpdatedCircuitSettings comes from the base class, and every interaction is wired back to its
 * handlers. Pending circuit edits, keyed by the selected node's Id, take the place of stored
 * circuit names and serial numbers, so unsaved edits stay visible each time the pane re-renders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MatBlazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Galvinia.TraceNetCloud.BlazorUI.Components.Shared;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;
using Galvinia.TraceNetCloud.BlazorUI.Models;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.NetworkManagement
{
    /// <summary>
    /// Code-behind for the NodeDetail Razor component.
    /// </summary>
    public class NodeDetail : NodeDetailBase
    {
        /// <summary>
        /// The tree is built by hand with literal sequence numbers. Blazor's diff matches frames
        /// across renders by these numbers, so each must stay fixed to its source position and
        /// unique within its builder, including inside conditional branches and loops.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GenesisPane>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(paneBuilder =>
            {
                paneBuilder.OpenComponent<GenesisPaneHeader>(2);
                paneBuilder.AddComponentParameter(3, "PaneName", "Details");
                // A filled pencil shows when editing is enabled and an outline pencil when it is
                // disabled. Clicking the badge calls EditBadgeClicked.
                paneBuilder.AddComponentParameter(4, "BadgeIcon", EditDisabled ? "mdi mdi-pencil-box-outline" : "mdi mdi-pencil-box");
                // ConfigurationErrors drives both the caption text and the
                // NetworkManagementCommError flag, so the two always agree.
                paneBuilder.AddComponentParameter(5, "Caption", ConfigurationErrors ? "Registration Failure" : "");
                paneBuilder.AddComponentParameter(6, "OnBadgeClick", EventCallback.Factory.Create(this, (Action)EditBadgeClicked));
                paneBuilder.AddComponentParameter(7, "NetworkManagementCommError", ConfigurationErrors);
                paneBuilder.CloseComponent();
                paneBuilder.AddMarkupContent(8, "\r\n\r\n    ");
                paneBuilder.OpenComponent<GenesisPaneBody>(9);
                paneBuilder.AddComponentParameter(10, "Scrollable", true);
                paneBuilder.AddAttribute(11, "ChildContent", (RenderFragment)(bodyBuilder =>
                {
                    // Any status other than Loaded renders only the Loading component and returns
                    // from this fragment. Loading gets the error message and ReloadData so the
                    // user can retry.
                    if (LoadingStatus != LoadingStatus.Loaded)
                    {
                        bodyBuilder.OpenComponent<Loading>(12);
                        bodyBuilder.AddComponentParameter(13, "LoadingStatus", LoadingStatus);
                        bodyBuilder.AddComponentParameter(14, "ErrorMessage", ErrorMessage);
                        bodyBuilder.AddComponentParameter(15, "ReloadData", (Action)ReloadData);
                        bodyBuilder.CloseComponent();
                        return;
                    }

                    // An empty Id means no node is chosen, so the body stays blank.
                    if (SelectedItem.Id == Guid.Empty)
                    {
                        return;
                    }

                    bodyBuilder.OpenElement(16, "div");
                    bodyBuilder.AddAttribute(17, "class", "d-flex flex-column p-3");
                    // Only gateway nodes get this warning banner, and it appears above the form.
                    if (SelectedItem.Category == NodeCategory.Gateway)
                    {
                        bodyBuilder.AddMarkupContent(18, "<div class=\"alert alert-warning m-2\"><div>\r\n                            Gateway settings changes will be broadcast. Ensure values are correct before saving.\r\n                        </div></div>");
                    }

                    // Edits in the form come back through OnSettingChange and card operations
                    // through OnControllerCardOperation. NewSettings is two-way bound: the
                    // NewSettingsChanged callback assigns the form's list back to NewSettings.
                    bodyBuilder.OpenComponent<SettingsForm>(19);
                    bodyBuilder.AddComponentParameter(20, "FileUploaders", this.Settings.FileUploaders);
                    bodyBuilder.AddComponentParameter(21, "SelectLists", this.Settings.SelectLists);
                    bodyBuilder.AddComponentParameter(22, "InstalledDevices", this.Settings.InstalledDevices);
                    bodyBuilder.AddComponentParameter(23, "AssignedSerialNumbers", AssignedSerialNumbers);
                    bodyBuilder.AddComponentParameter(24, "T2000CardReplaced", (Action<(string, string)>)OnControllerCardOperation);
                    bodyBuilder.AddComponentParameter(25, "CardManagementOperationIsProcessing", CardManagementOperationIsProcessing);
                    bodyBuilder.AddComponentParameter(26, "UpdateSetting", (Action<ConfigurationSetting>)OnSettingChange);
                    bodyBuilder.AddComponentParameter(27, "SelectedItem", SelectedItem);
                    bodyBuilder.AddComponentParameter(28, "OnActionComplete", (Action)ReloadData);
                    bodyBuilder.AddComponentParameter(29, "OnNetworkStopFirmwareRefresh", EventCallback.Factory.Create(this, (Action)Refresh));
                    bodyBuilder.AddComponentParameter(30, "EditDisabled", EditDisabled);
                    bodyBuilder.AddComponentParameter(31, "NewSettings", NewSettings);
                    // The lambda only stores the list. Creating the callback with this as receiver
                    // makes the component re-render after the assignment.
                    bodyBuilder.AddComponentParameter(32, "NewSettingsChanged", EventCallback.Factory.Create<List<ConfigurationSetting>>(this, value => { NewSettings = value; }));
                    // Keying by SelectedItem.Id makes Blazor throw away and rebuild the form when
                    // another node is selected, instead of reusing its internal state.
                    bodyBuilder.SetKey(SelectedItem.Id);
                    bodyBuilder.CloseComponent();

                    // The whole circuit section is left out when the node has no circuits.
                    if (this.Settings.Circuits.Any())
                    {
                        // The current collapsed state is copied so the click handler flips the
                        // value this render displayed.
                        var collapsed = CircuitsCollapsed;
                        // Counts circuits whose status is not Registered. For example, 5 circuits
                        // with 3 registered gives a badge of 2. A count of 0 shows no badge.
                        var unconfiguredCount = this.Settings.Circuits.Count(c => c.Status != DeviceRegistrationStatus.Registered);

                        bodyBuilder.OpenElement(33, "div");
                        bodyBuilder.AddAttribute(34, "class", "setting-category");
                        bodyBuilder.OpenElement(35, "div");
                        bodyBuilder.OpenElement(36, "label");
                        // The menu-right arrow gets mdi-rotate-90 only when the section is
                        // expanded, so it points down when open.
                        bodyBuilder.AddAttribute(37, "class", "setting-category-label mdi mdi-menu-right " + (collapsed ? "" : "mdi-rotate-90"));
                        bodyBuilder.AddAttribute(38, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { CircuitsCollapsed = !collapsed; }));
                        bodyBuilder.AddAttribute(39, "tabindex", "0");
                        bodyBuilder.AddMarkupContent(40, "\r\n                                Circuits\r\n                            ");
                        bodyBuilder.CloseElement();
                        if (unconfiguredCount > 0)
                        {
                            bodyBuilder.OpenElement(41, "span");
                            bodyBuilder.AddAttribute(42, "class", "badge badge-pill badge-danger float-right");
                            bodyBuilder.AddAttribute(43, "title", "Unconfigured circuit count");
                            bodyBuilder.AddContent(44, unconfiguredCount);
                            bodyBuilder.CloseElement();
                        }
                        bodyBuilder.CloseElement();

                        if (!CircuitsCollapsed)
                        {
                            bodyBuilder.OpenElement(45, "div");
                            bodyBuilder.AddAttribute(46, "class", "row");
                            bodyBuilder.AddAttribute(47, "style", "font-size: .8rem");
                            bodyBuilder.AddMarkupContent(48, "<div class=\"col-1 text-center font-weight-bold\">#</div>");
                            // The Serial Number header appears under the same condition as the
                            // per-row selects below, so columns line up.
                            if (this.Settings.InstalledDevices.Any())
                            {
                                bodyBuilder.AddMarkupContent(49, "<div class=\"col-auto text-left font-weight-bold\">Serial Number</div>");
                            }
                            bodyBuilder.AddMarkupContent(50, "<div class=\"col text-left font-weight-bold\">Circuit Name</div>\r\n                                ");
                            bodyBuilder.AddMarkupContent(51, "<div class=\"col-2 pr-1 text-right font-weight-bold\">RTDs</div>");
                            bodyBuilder.CloseElement();

                            foreach (var circuit in this.Settings.Circuits)
                            {
                                // True only when this node has a pending-edit list containing this
                                // circuit number flagged IsNameChanged. When TryGetValue finds no
                                // entry, updatedCircuits is left null.
                                var nameChanged = UpdatedCircuitSettings.TryGetValue(SelectedItem.Id, out var updatedCircuits)
                                    && updatedCircuits.Any(o => o.CircuitNumber == circuit.CircuitNumber && o.IsNameChanged);
                                // Single expects exactly one pending entry per circuit number. No
                                // match or several matches would throw.
                                var displayName = nameChanged
                                    ? UpdatedCircuitSettings[SelectedItem.Id].Single(o => o.CircuitNumber == circuit.CircuitNumber).Name
                                    : circuit.Name;
                                // A renamed circuit gets a blue border, except on a node whose
                                // status is New.
                                var nameStyle = nameChanged && SelectedItem.Status != NetworkItemStatus.New ? "border: 3px solid #5bc0de" : "";
                                var isRegistered = circuit.Status == DeviceRegistrationStatus.Registered;
                                // The null check covers nodes with no pending edits, because
                                // TryGetValue left updatedCircuits null.
                                var serialNumberChanged = updatedCircuits != null
                                    && updatedCircuits.Any(o => o.CircuitNumber == circuit.CircuitNumber && o.IsSerialNumberChanged);
                                var displaySerialNumber = serialNumberChanged
                                    ? UpdatedCircuitSettings[SelectedItem.Id].Single(o => o.CircuitNumber == circuit.CircuitNumber).SerialNumber
                                    : circuit.SerialNumber;

                                bodyBuilder.OpenElement(52, "div");
                                // Circuits that are not Registered get a red rounded border. The
                                // tooltip shows the stored name and status even when a rename is
                                // pending.
                                bodyBuilder.AddAttribute(53, "class", "input-group circuit row " + (isRegistered ? "" : "border border-danger rounded"));
                                bodyBuilder.AddAttribute(54, "title", circuit.Name + " " + circuit.Status.ToString());
                                bodyBuilder.OpenElement(55, "div");
                                bodyBuilder.AddAttribute(56, "class", "input-group-prepend");
                                bodyBuilder.OpenElement(57, "span");
                                bodyBuilder.AddAttribute(58, "class", "input-group-text");
                                bodyBuilder.AddAttribute(59, "tabindex", "0");
                                // The circuit number appears only when there is more than one
                                // circuit. A lone circuit shows an empty prefix.
                                bodyBuilder.AddContent(60, this.Settings.Circuits.Count > 1 ? circuit.CircuitNumber.ToString() : "");
                                bodyBuilder.CloseElement();
                                bodyBuilder.CloseElement();

                                if (this.Settings.InstalledDevices.Any())
                                {
                                    // One select per circuit lists every installed device, sorted
                                    // by serial number, with the pending or stored serial number
                                    // selected.
                                    bodyBuilder.OpenElement(61, "select");
                                    bodyBuilder.AddAttribute(62, "value", displaySerialNumber);
                                    bodyBuilder.AddAttribute(63, "style", GetSerialNumberStyle(circuit.CircuitId, serialNumberChanged));
                                    // The handler captures the loop variable circuit. A C# foreach
                                    // variable is fresh on each pass, so each select reports
                                    // changes for its own circuit.
                                    bodyBuilder.AddAttribute(64, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => OnCircuitSerialNumberChanged(e, circuit)));
                                    foreach (var device in this.Settings.InstalledDevices.OrderBy(o => o.SerialNumber))
                                    {
                                        bodyBuilder.OpenElement(65, "option");
                                        // Serial numbers missing from AvailableSerialNumbers stay
                                        // in the list but cannot be chosen.
                                        bodyBuilder.AddAttribute(66, "disabled", !AvailableSerialNumbers.Contains(device.SerialNumber));
                                        bodyBuilder.AddAttribute(67, "value", device.SerialNumber);
                                        // Keying options by serial number lets the diff track each
                                        // option as the device list changes.
                                        bodyBuilder.SetKey(device.SerialNumber);
                                        bodyBuilder.AddContent(68, device.SerialNumber);
                                        bodyBuilder.CloseElement();
                                    }
                                    bodyBuilder.AddMarkupContent(69, ")\r\n                                        ");
                                    bodyBuilder.CloseElement();
                                }

                                bodyBuilder.OpenElement(70, "input");
                                // Unregistered circuits only get a "disabled" CSS class here. No
                                // disabled attribute is set on the input.
                                bodyBuilder.AddAttribute(71, "class", "form-control d-inline-block  " + (isRegistered ? "" : "disabled"));
                                bodyBuilder.AddAttribute(72, "style", nameStyle);
                                // Renames go to OnCircuitRenamed with this circuit. The displayed
                                // value is the pending name when one exists.
                                bodyBuilder.AddAttribute(73, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => OnCircuitRenamed(e, circuit)));
                                bodyBuilder.AddAttribute(74, "value", displayName);
                                bodyBuilder.CloseElement();
                                bodyBuilder.AddMarkupContent(75, "\r\n                                    ");
                                bodyBuilder.OpenElement(76, "span");
                                bodyBuilder.AddAttribute(77, "class", "badge bg-network-info mr-1 circuit-type-badge");
                                bodyBuilder.AddAttribute(78, "style", "font-size: 12px;");
                                bodyBuilder.AddAttribute(79, "title", "Circuit type: " + circuit.CircuitType);
                                bodyBuilder.AddAttribute(80, "tabindex", "0");
                                bodyBuilder.AddContent(81, circuit.CircuitType);
                                bodyBuilder.CloseElement();
                                bodyBuilder.AddMarkupContent(82, "\r\n                                    ");
                                bodyBuilder.OpenElement(83, "div");
                                bodyBuilder.AddAttribute(84, "class", "input-group-append");
                                bodyBuilder.OpenElement(85, "span");
                                bodyBuilder.AddAttribute(86, "class", "input-group-text");
                                bodyBuilder.AddAttribute(87, "tabindex", "0");
                                // The sensor count fills the RTDs column on the right.
                                bodyBuilder.AddContent(88, circuit.SensorCount);
                                bodyBuilder.CloseElement();
                                bodyBuilder.CloseElement();
                                bodyBuilder.CloseElement();
                            }
                        }
                        // This closes the setting-category div in both collapsed and expanded
                        // states.
                        bodyBuilder.CloseElement();
                    }

                    bodyBuilder.OpenElement(89, "div");
                    bodyBuilder.AddAttribute(90, "class", "form-group setting w-100 my-2");
                    // The wrapping div always renders, but the Map RTDs button appears only for
                    // SteamController nodes.
                    if (SelectedItem.Type == NodeType.SteamController)
                    {
                        bodyBuilder.OpenElement(91, "button");
                        bodyBuilder.AddAttribute(92, "type", "button");
                        bodyBuilder.AddAttribute(93, "class", "btn btn-outline-dark w-100");
                        bodyBuilder.AddAttribute(94, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, e => OpenRTDMappingModal()));
                        bodyBuilder.AddContent(95, "Map RTDs");
                        bodyBuilder.CloseElement();
                    }
                    bodyBuilder.CloseElement();
                    bodyBuilder.AddMarkupContent(96, "\r\n                ");

                    // AuthorizeView splits the Roles string on commas, so this content renders
                    // only for users in the Admin or Manager role.
                    bodyBuilder.OpenComponent<AuthorizeView>(97);
                    bodyBuilder.AddComponentParameter(98, "Roles", "Admin, Manager");
                    bodyBuilder.AddAttribute(99, "ChildContent", (RenderFragment<AuthenticationState>)(context => authBuilder =>
                    {
                        // Only gateways offer the network configuration download.
                        if (SelectedItem.Category == NodeCategory.Gateway)
                        {
                            authBuilder.OpenElement(100, "div");
                            authBuilder.AddAttribute(101, "class", "form-group setting w-100 my-2");
                            authBuilder.OpenElement(102, "button");
                            authBuilder.AddAttribute(103, "id", "download-configurations");
                            authBuilder.AddAttribute(104, "class", "btn btn-dark w-100");
                            authBuilder.AddAttribute(105, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, (Action)OnNetworkConfigDownload));
                            authBuilder.AddContent(106, "Download Network Configurations");
                            authBuilder.CloseElement();
                            authBuilder.CloseElement();
                        }

                        // Gateways and network devices get a reset action. While
                        // AwaitingResetResponse is true, a small spinner replaces the button.
                        if (SelectedItem.Category == NodeCategory.Gateway || SelectedItem.Category == NodeCategory.NetworkDevice)
                        {
                            if (!AwaitingResetResponse)
                            {
                                authBuilder.OpenElement(107, "div");
                                authBuilder.AddAttribute(108, "class", "form-group setting w-100 my-1");
                                authBuilder.OpenElement(109, "button");
                                authBuilder.AddAttribute(110, "id", "download-configurations");
                                authBuilder.AddAttribute(111, "class", "btn btn-dark w-100");
                                authBuilder.AddAttribute(112, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, (Action)SendResetMessage));
                                authBuilder.AddContent(113, "Reset Device");
                                authBuilder.CloseElement();
                                authBuilder.CloseElement();
                                // Returning ends only this authorized fragment. The spinner branch
                                // below is skipped.
                                return;
                            }

                            authBuilder.OpenElement(114, "div");
                            authBuilder.AddAttribute(115, "style", "text-align: center");
                            authBuilder.OpenComponent<MatProgressCircle>(116);
                            authBuilder.AddComponentParameter(117, "Indeterminate", true);
                            authBuilder.AddComponentParameter(118, "Size", MatProgressCircleSize.Small);
                            authBuilder.AddComponentParameter(119, "Style", "text-align:initial");
                            authBuilder.CloseComponent();
                            authBuilder.CloseElement();
                        }
                    }));
                    bodyBuilder.CloseComponent();
                    bodyBuilder.CloseElement();
                }));
                paneBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
