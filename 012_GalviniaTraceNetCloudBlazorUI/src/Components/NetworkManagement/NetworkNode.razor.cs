/*
 * Backs one node of the network management tree. It derives its collapse, communication-error,
 * highlight and drag styling from the NodeData it is given, and reports drag, drop, click and
 * collapse actions to delegates supplied by the parent. Collapse state is restored on
 * initialization from a dictionary in browser local storage, keyed by node id; saving that state
 * is left to the OnUpdateCache delegate. Between OnParametersSet and Dispose it listens to
 * NetworkManagementService for firmware progress on its own node. A refresh, allowed only for
 * Admin or Manager users, marks the node Pending and sets controller and optionally circuit
 * registration to Pending.
 */
using Blazor.ModalDialog;
using Blazored.LocalStorage;
using MatBlazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Security.Claims;
using System.Threading.Tasks;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;
using Galvinia.TraceNetCloud.BlazorUI.Helper;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.Models;
using Galvinia.TraceNetCloud.BlazorUI.Services;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models;
using static Galvinia.TraceNetCloud.BlazorUI.Models.NetworkChanges;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.NetworkManagement
{
    public class NetworkNodeBase : ComponentBase, IDisposable
    {
        [CascadingParameter]
        public Guid SelectedItemId { get; set; }

        [CascadingParameter]
        public string Filter { get; set; }

        [Parameter]
        public NodeData DraggedItem { get; set; }

        [Parameter]
        public NodeData Data { get; set; }

        [Parameter]
        public bool ParentCommError { get; set; }

        [Parameter]
        public Action<NodeData> OnDragStart { get; set; }

        [Parameter]
        public Action<NodeData, NodeData> OnDrop { get; set; }

        [Parameter]
        public Action<NodeData> OnClick { get; set; }

        [Parameter]
        public string Icon { get; set; }

        [Parameter]
        public bool Collapsed { get; set; }

        [Parameter]
        public bool Indent { get; set; } = true;
        [Parameter]
        public Action<NodeData> OnUpdateCache { get; set; }

        [CascadingParameter]
        private Task<AuthenticationState> AuthenticationStateTask { get; set; }

        [Inject]
        protected IGenesisServerSettingsProvider GenesisServerSettingsProvider { get; set; }
        [Inject]
        private NetworkManagementService NetworkManagementService { get; set; }

        [Inject]
        protected IMatToaster Toaster { get; set; }

        [Inject]
        protected IWebConsoleLogger ConsoleLogger { get; set; }

        [Inject]
        protected ILocalStorageService LocalStorage { get; set; }

        [Inject]
        protected IModalDialogService ModalDialog { get; set; }
        public bool FilterEmpty
        {
            get
            {
                return string.IsNullOrEmpty(Filter);
            }
        }

        protected override async Task OnInitializedAsync()
        {
            // When nothing is stored yet, a null result becomes an empty dictionary, so the lookup
            // below finds nothing and Data.Collapsed keeps its current value.
            var collapseCache = await LocalStorage.GetItemAsync<Dictionary<string, bool>>("NetworkManagementTreeCache") ?? new Dictionary<string, bool>();

            // Keys are the Guid's default string form, so whatever writes this cache has to use
            // the same format for entries to match.
            if (collapseCache.TryGetValue(Data.Id.ToString(), out var collapse))
            {
                Data.Collapsed = collapseCache[Data.Id.ToString()];
            }
        }

        protected override void OnParametersSet()
        {
            // OnParametersSet runs on every parameter update, so the handler is detached before
            // being attached again to keep a single subscription.
            NetworkManagementService.OnFirmwareUpdateProgressChanged -= OnFirmwareUpdateProgressChanged;
            NetworkManagementService.OnFirmwareUpdateProgressChanged += OnFirmwareUpdateProgressChanged;
        }

        protected string collapseCss
        {
            get
            {
                // An expanded node (Collapsed false) adds a 90-degree rotation class to the
                // right-pointing arrow, and a collapsed node shows it unrotated.
                return Data.Collapsed == false ? "mdi mdi-menu-right mdi-rotate-90" : "mdi mdi-menu-right";
            }
        }

        protected string CommErrorIcon
        {
            get
            {
                // Panels never show a communication icon, even when the parent reports an error.
                if (Data.Category == NodeCategory.Panel)
                {
                    return "";
                }
                // A parent error, or a bridge's own error, gives the message-alert icon. Any other
                // node with its own error gets the disconnect icon. For example, a non-bridge
                // child of a failing parent shows message-alert even when its own CommError is
                // false.
                if (ParentCommError == true || (Data.Type == NodeType.Bridge && Data.CommError == true))
                {
                    return "mdi-message-alert-outline";
                }
                return Data.CommError ? "mdi-lan-disconnect" : "";


            }

        }

        protected string HighlightClass
        {
            get
            {
                // Selection highlight is dropped while a drag hovers over the node (dropClass is
                // non-empty), so the drop styling shows instead.
                return SelectedItemId == Data.Id && dropClass == string.Empty ? "highlight" : string.Empty;
            }
        }

        protected MarkupString highlightedName
        {
            get
            {
                // Filter matches in the name are marked up by the helper, and the result is
                // rendered as raw HTML.
                return new MarkupString(StringHelper.HighlightKeyWords(Data.Name, Filter, "yellow", false));
            }
        }

        /// <summary>
        /// Empty when no drag is over this node. HandleDragEnter sets it, and drag leave and drop
        /// clear it.
        /// </summary>
        protected string dropClass = string.Empty;

        protected string Draggable
        {
            get
            {
                // Rendered as the text "True" or "False" for the draggable attribute.
                return (Data.IsDraggable() && !Pending).ToString();
            }
        }

        protected bool Pending
        {
            get
            {
                // Both Pending and Moved count as pending. Such nodes are not draggable, and
                // HandleDragStart ignores them.
                return Data.Status == NetworkItemStatus.Pending || Data.Status == NetworkItemStatus.Moved;
            }
        }

        protected void HandleDragStart()
        {
            if (!Pending)
            {
                // Starting a drag also selects the node through the click delegate.
                OnTreeNodeDragStart(Data);
                OnTreeNodeClick(Data);
            }
        }

        protected void HandleDragEnter()
        {
            // Unassigned nodes get no drop styling at all.
            if (!Data.Assigned) return;

            // The can-drop style needs both conditions: the dragged item has no parent (ParentId
            // is Guid.Empty) and this node accepts it as a child.
            if (DraggedItem.ParentId == Guid.Empty && Data.CanAddChild(DraggedItem))
            {
                dropClass = "network-can-drop ";
            }
            else
            {
                dropClass = "network-no-drop";
            }
        }

        protected void HandleDragLeave()
        {
            dropClass = "";
        }

        protected void HandleDrop()
        {
            dropClass = "";
            // Whether the drop goes ahead is decided only by CanAddChild in OnTreeNodeDrop. The
            // ParentId test in HandleDragEnter affects only the styling.
            OnTreeNodeDrop(DraggedItem, Data);
        }

        protected void HandleClick()
        {
            OnTreeNodeClick(Data);
        }

        protected void HandleCollapseClick()
        {
            Data.Collapsed = !Data.Collapsed;
            // The toggled node goes to the parent through OnUpdateCache, which is where the
            // collapse state can be persisted.
            UpdateCache(Data);
        }

        protected void OnTreeNodeDragStart(NodeData data)
        {
            OnDragStart(data);
        }

        protected void OnTreeNodeDrop(NodeData dragged, NodeData dropped)
        {
            if (dropped.CanAddChild(dragged))
            {
                OnDrop(dragged, dropped);
            }
        }

        protected void OnTreeNodeClick(NodeData item)
        {
            OnClick(item);
        }

        protected void UpdateCache(NodeData item)
        {
            OnUpdateCache(item);
        }

        protected async void OnRefreshClick()
        {
            ClaimsPrincipal user = CheckUserRole().Result;
            // Users without the Admin or Manager role return silently without any prompt.
            if (!user.IsInRole("Admin") && !user.IsInRole("Manager")) return;

            bool refreshCircuits = true;

            // For T2000 nodes, Cancel aborts, Yes includes the circuits and No refreshes only the
            // controller. Every other node type always includes its circuits.
            if (Data.Type == NodeType.T2000Panel || Data.Type == NodeType.T2000)
            {
                var messageBoxResult = await PromptUserForT2000CircuitRefresh();
                if (messageBoxResult == MessageBoxDialogResult.Cancel) return;

                refreshCircuits = messageBoxResult == MessageBoxDialogResult.Yes;
            }

            try
            {
                // The node shows as Pending before the refresh starts, which also makes it
                // non-draggable.
                Data.Status = NetworkItemStatus.Pending;

                await InvokeAsync(StateHasChanged);

                // Exceptions from the refresh come back through the await into the catch below,
                // which logs them and shows an error toast.
                await Task.Run(async () => await RefreshControllerAndCircuits(refreshCircuits));

            }
            catch (Exception ex)
            {
                await ConsoleLogger.LogAsync(ex);
                Toaster.Add($"Failed to refresh {Data.Name}", MatToastType.Danger, "Error");
            }


        }

        private async Task<MessageBoxDialogResult> PromptUserForT2000CircuitRefresh()
        {
            // The second of the Yes/No/Cancel buttons is the default choice.
            var result = await ModalDialog.ShowMessageBoxAsync("Refresh Controller",
                      "Refreshing the circuits will reset the Serial Number configuration.\nInclude the circuits in the Refresh operation?",
                      MessageBoxButtons.YesNoCancel, MessageBoxDefaultButton.Button2);
            return result;
        }

        private void OnFirmwareUpdateProgressChanged(NodeData data)
        {
            // The event is raised for every node, so each component copies progress only when the
            // id matches its own node. The re-render goes through InvokeAsync because the event
            // may arrive off the dispatcher.
            if (data.Id == Data.Id)
            {
                Data.PendingFirmwareVersion = data.PendingFirmwareVersion;
                Data.FirmwareUpdateProgressPercentage = data.FirmwareUpdateProgressPercentage;
                _ = InvokeAsync(StateHasChanged);
            }
        }

        private async Task RefreshControllerAndCircuits(bool refreshCircuits)
        {

            // Settings are loaded first because the circuit ids to update come from them. The
            // lookup uses the parent id, the node id and the node type mapped to a query type.
            var settings = Task.Run(() => NetworkManagementService.GetNetworkNodeSettings(Data.ParentId, Data.Id, Data.Type.ToQuery()).Result).Result;

            // The controller is set to Pending first, and then each circuit is updated one at a
            // time in the order of the settings.
            await NetworkManagementService.UpdateControllerRegistrationStatus(Data.Id, DeviceRegistrationStatus.Pending);

            if (refreshCircuits == true)
            {
                foreach (CircuitSetting circuitSetting in settings.CircuitSettings)
                {
                    await NetworkManagementService.UpdateCircuitRegistrationStatus(circuitSetting.CircuitId, DeviceRegistrationStatus.Pending);
                }
            }
        }

        private async Task<ClaimsPrincipal> CheckUserRole()
        {
            // Waits for the cascaded authentication state and returns its user.
            var authState = await AuthenticationStateTask;
            return authState.User;
        }

        public void Dispose()
        {
            // Detaches the firmware progress handler that OnParametersSet attached, so the service
            // stops calling into a removed component.
            NetworkManagementService.OnFirmwareUpdateProgressChanged -= OnFirmwareUpdateProgressChanged;
        }
    }

}
