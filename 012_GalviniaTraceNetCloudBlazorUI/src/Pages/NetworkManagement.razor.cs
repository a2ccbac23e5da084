/*
 * Code-behind for the network management page. It loads a tree of network nodes and a separate
 * list of unassigned items from NetworkManagementService, then lets the user select, drag, drop,
 * add, remove and configure nodes. Edits are queued in a NetworkChanges object and in per-node
 * pending-setting dictionaries until SaveChangesAsync persists and reloads everything. Service
 * events (open-joining countdown, comm status, registration status, bridge creation, card
 * operations) either patch nodes in the loaded tree or reload it, and request a re-render through
 * InvokeAsync. OnInitializedAsync must load data before it builds NetworkChanges, and Dispose
 * detaches every handler that initialization attached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models;
using BlazorInputFile;
using Galvinia.TraceNetCloud.BlazorUI.Components.Modal;
using Microsoft.AspNetCore.Components;
using Galvinia.TraceNetCloud.BlazorUI.Helper;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.Settings;
using Galvinia.TraceNetCloud.BlazorUI.Models;
using Galvinia.TraceNetCloud.Core.Interface;
using ServiceStack;
using Galvinia.TraceNetCloud.BlazorUI.Components.Shared;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;
using Galvinia.TraceNetCloud.BlazorUI.Components.NetworkManagement;
using Galvinia.TraceNetCloud.BlazorUI.Services;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Overview.Views;
using Microsoft.AspNetCore.Components.Authorization;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components.Routing;
using Blazor.ModalDialog;
using MatBlazor;

namespace Galvinia.TraceNetCloud.BlazorUI.Pages
{
    /// <summary>
    /// Holds the loaded tree, the current selection, pending edits, filter flags and open-joining
    /// state that the page renders from. Handlers mutate these properties and then request a
    /// render.
    /// </summary>
    public class NetworkManagementBase : ComponentBase, IDisposable
    {
        [Inject] protected IUserOptionsProvider UserOptionsProvider { get; set; }
        [Inject] protected IUserProvider UserProvider { get; set; }
        [Inject] protected IModalDialogService ModalDialog { get; set; }
        [Inject] protected IMatToaster Toaster { get; set; }
        [Inject] protected ILocalStorageService LocalStorage { get; set; }
        [Inject] public NetworkManagementService NetworkManagementService { get; set; }
        [Inject] public NavigationManager NavigationManager { get; set; }
        [Inject] public IIdentityGenerationService IdentityGenerationService { get; set; }

        /// <summary>
        /// Used only at initialization to redirect unauthenticated users. Role checks during drag
        /// go through the cascading AuthenticationStateTask instead.
        /// </summary>
        [Inject] private AuthenticationStateProvider AuthenticationStateProvider { get; set; }

        /// <summary>
        /// Only the value "commserrors", compared ignoring case, has an effect: it switches on the
        /// comm-error filter during initialization.
        /// </summary>
        [Parameter] public string LoadFilter { get; set; }
        [CascadingParameter] private Task<AuthenticationState> AuthenticationStateTask { get; set; }

        protected NetworkChanges NetworkChanges { get; set; }
        protected ActionModal SaveChangesModal { get; set; }
        protected List<NetworkNode> NodeChildren { get; set; }

        /// <summary>
        /// Maps a node id, as a string, to that node's collapsed flag. UpdateCache writes it to
        /// local storage under "NetworkManagementTreeCache", and OnInitializedAsync reads it back.
        /// </summary>
        protected Dictionary<string, bool> TreeCache { get; set; } = new();

        /// <summary>
        /// LoadDataAsync replaces this root object wholesale. Code that has already received the
        /// old object (NetworkChanges) must be handed the new one through UpdateNetwork after each
        /// reload.
        /// </summary>
        protected NodeData Network { get; set; } = new NodeData();

        /// <summary>
        /// After a drop this is reset to an empty NodeData, never to null, so readers can compare
        /// Ids without a null check.
        /// </summary>
        protected NodeData DraggedItem { get; set; } = new NodeData();
        protected List<NodeData> UnassignedItems { get; set; } = new();

        /// <summary>
        /// The text is not stored on this component. Each get and set looks up the per-user options
        /// by user name, so the filter persists wherever the options provider keeps it. A null
        /// value is stored as an empty string, and setting the value re-runs FilterNetwork at once.
        /// </summary>
        public string Filter
        {
            get
            {
                var userOptions = UserOptionsProvider.GetNetworkManagementOptionsForUser(UserProvider.GetUserName());
                return userOptions.Filter ?? string.Empty;
            }
            set
            {
                var userOptions = UserOptionsProvider.GetNetworkManagementOptionsForUser(UserProvider.GetUserName());
                userOptions.Filter = value ?? string.Empty;
                FilterNetwork(Network, commError: FilterCommErrors, pendingFirmwareUpdate: FilterPendingFirmwareUpdates);
            }
        }

        protected bool FilterCommErrors { get; set; }
        protected bool FilterPendingFirmwareUpdates { get; set; }
        protected bool NetworkCollapsed { get; set; }

        protected bool OpenJoinActive { get; set; }
        protected NodeData SelectedItem { get; set; } = new NodeData();

        /// <summary>
        /// Seconds left in open-joining mode. CountDownTick maintains it and OpenJoiningModeStopped
        /// resets it to 0.
        /// </summary>
        protected int RefreshTimeRemaining { get; private set; }

        protected int CommErrors { get; set; }
        protected int PendingFirmwareUpdates { get; set; }

        /// <summary>
        /// Per node id, holds at most one pending ConfigurationSetting for each SettingType. Every
        /// LoadDataAsync clears it.
        /// </summary>
        protected Dictionary<Guid, List<ConfigurationSetting>> UpdatedSettings { get; set; } = new();
        /// <summary>
        /// Per node id, holds at most one pending CircuitSetting for each circuit number. The entry
        /// carries both name and serial edits for that circuit.
        /// </summary>
        protected Dictionary<Guid, List<CircuitSetting>> UpdatedCircuitSettings { get; set; } = new();
        protected UpdatingStatus SaveChangesStatus { get; set; }
        protected Changes Changes { get; set; }
        protected bool ShowUnassigned { get; set; } = true;

        protected IDictionary<NodeCategory, NodeData> ToolboxItems { get; set; } = NetworkHelper.GetToolboxItems();

        protected Guid SelectedItemParentId { get; set; }
        protected NodeDetail NodeDetailComponent { get; set; }

        protected List<MarkupString> MarkupFilteredItems { get; set; } = new();
        protected string ErrorMessage { get; set; }
        public bool saving { get; set; } = false;

        /// <summary>
        /// UpdateMapping replaces both dictionaries by reference with the caller's, and a
        /// successful save clears them. ClearRtd drops a single source key from RtdsToRemove.
        /// </summary>
        public Dictionary<Guid, List<Guid>> RtdsToAdd { get; set; } = new();
        public Dictionary<Guid, List<Guid>> RtdsToRemove { get; set; } = new();

        public Action<(Guid sourceId, Guid destinationId)> UndoAction { get; set; }

        protected LoadingStatus LoadingStatus { get; set; }

        public bool CardManagementOperationIsProcessing { get; set; }

        protected override async Task OnInitializedAsync()
        {
            var userAuth = await this.AuthenticationStateProvider.GetAuthenticationStateAsync();
            var user = userAuth.User;

            // The login redirect does not return, so the data loading below still runs for an
            // unauthenticated user.
            if (user.Identity?.IsAuthenticated != true)
            {
                this.NavigationManager.NavigateTo($"/Identity/Account/Login", forceLoad: false);
            }

            // Must run before NetworkChanges is constructed, because the constructor receives the
            // Network, UnassignedItems and SelectedItem objects as they stand after loading.
            await LoadDataAsync();
            // ClearRtd is attached before the delegate is handed to NetworkChanges. Delegates are
            // immutable, so the instance NetworkChanges receives is the one that already contains
            // ClearRtd.
            UndoAction += ClearRtd;
            NetworkChanges = new NetworkChanges(NetworkManagementService, Network, UnassignedItems, SelectedItem, UndoAction, IdentityGenerationService);
            NetworkChanges.NetworkStateChanged += StateHasChanged;

            // Reassigned after NetworkChanges was built, so NetworkChanges keeps the SelectedItem
            // object produced by LoadDataAsync. The default is the first top-level child, or an
            // empty node when the tree is empty.
            SelectedItem = Network.Children.FirstOrDefault() ?? new NodeData();

            // These events can fire outside the render context, which is why each handler requests
            // its render through InvokeAsync.
            NetworkManagementService.OpenJoiningModeBegan += OpenJoiningModeStarted;
            NetworkManagementService.OpenJoiningModeCountDownUpdated += CountDownTick;
            NetworkManagementService.OpenJoiningModeEnded += OpenJoiningModeStopped;
            NetworkManagementService.UpdateCommStatus += UpdateDeviceCommStatus;
            NetworkManagementService.BridgeCreated += ReloadData;
            NetworkManagementService.OnDeviceRegistrationStatusUpdated += OnStatusUpdate;
            NetworkManagementService.UpdateT2000CardManagementOperationIsProcessing += UpdateT2000CardManagementOperationIsProcessing;
            NavigationManager.LocationChanged += OnLocationChanged;
            // The cache is missing on first use; the null result falls back to an empty
            // dictionary.
            var cache = await LocalStorage.GetItemAsync<Dictionary<string, bool>>("NetworkManagementTreeCache");
            TreeCache = cache ?? new Dictionary<string, bool>();
            if (!LoadFilter.IsNullOrEmpty() && LoadFilter.Equals("commserrors", StringComparison.CurrentCultureIgnoreCase))
            {
                OnFilterCommErrorsClicked();
            }
            await InvokeAsync(StateHasChanged);
            // Reapplies a filter the user left in their stored options, so the tree opens already
            // filtered.
            if (!string.IsNullOrEmpty(Filter))
            {
                FilterNetwork(Network, commError: FilterCommErrors, pendingFirmwareUpdate: FilterPendingFirmwareUpdates);
            }
        }

        /// <summary>
        /// Clears the busy flag only when the event is for the controller that is currently
        /// selected. The success value is not used.
        /// </summary>
        private void UpdateT2000CardManagementOperationIsProcessing(Guid controllerId, bool success)
        {
            if (SelectedItem.Id == controllerId)
            {
                CardManagementOperationIsProcessing = false;
                InvokeAsync(StateHasChanged);
            }            
        }

        public void Refresh()
        {
            InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Runs through UndoAction with the (source, destination) pair of an undone mapping. It has
        /// the detail component clear the pair, then drops the source's pending removals.
        /// </summary>
        private void ClearRtd((Guid source, Guid destination) reAdd)
        {
            NodeDetailComponent.ClearRemove(reAdd);
            RtdsToRemove.Remove(reAdd.source);            
        }

        /// <summary>
        /// Records the node's collapsed state under its id string. The local-storage write is
        /// started without being awaited, so the method returns before storage is updated.
        /// </summary>
        protected void UpdateCache(NodeData node)
        {
            if (TreeCache.ContainsKey(node.Id.ToString()))
            {
                TreeCache[node.Id.ToString()] = node.Collapsed;
            }
            else
            {
                TreeCache.Add(node.Id.ToString(), node.Collapsed);
            }
            LocalStorage.SetItemAsync("NetworkManagementTreeCache", TreeCache);
        }

        private void OnLocationChanged(object sender, LocationChangedEventArgs e)
        {
            // Compares only the last path segment, ignoring case. "/NetworkManagement" starts the
            // timers and "/Settings" stops them. A URL that ends with a route value after
            // NetworkManagement, such as "/NetworkManagement/commserrors", has a different last
            // segment and also stops them.
            if (e.Location.Split('/').Last().Equals("NetworkManagement", StringComparison.InvariantCultureIgnoreCase))
            {
                StartTimers();
            }
            else
            {
                StopTimers();
            }
        }
        private void StartTimers()
        {
            NetworkManagementService.StartTimer();
        }

        private void StopTimers()
        {
            NetworkManagementService.StopTimer();
        }

        /// <summary>
        /// Has a void return so it can be attached directly to BridgeCreated. Callers resume at its
        /// first await, before the reload has finished.
        /// </summary>
        protected async void ReloadData()
        {
            await LoadDataAsync();
            NetworkChanges.UpdateNetwork(Network);
            await InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Replaces the tree and the unassigned list, re-resolves the selection by id, recounts the
        /// totals and drops all pending setting edits. On an exception the status becomes Failed
        /// with the message kept. Any assignments made before the failure remain in place.
        /// </summary>
        protected async Task LoadDataAsync()
        {
            try
            {
                LoadingStatus = LoadingStatus.Loading;
                var networkView = await NetworkManagementService.GetNetworkManagementTreeView();
                Network = NodeDataHelper.ToNodeData(networkView.NetworkManagementTreeViewNodes);
                UnassignedItems = NodeDataHelper.GetUnassignedItems(networkView.NetworkManagementTreeViewNodes);
                // If the selected id still exists in the new tree, its new object becomes the
                // selection. If that node is gone, the selection becomes an empty NodeData with
                // Guid.Empty.
                SelectedItem = Network.FindNode(SelectedItem.Id) ?? new NodeData();
                CommErrors = Network.GetTotalCommErrors();
                // Unassigned items are not children of Network, so their comm errors are added
                // separately. The pending-firmware count below covers only the tree.
                foreach (var item in UnassignedItems)
                {
                    CommErrors += item.GetTotalCommErrors();
                }
                PendingFirmwareUpdates = Network.GetTotalPendingFirmwareUpdates();
                NodeDetailComponent?.ReloadData();
                // Pending edits are discarded on every reload, including reloads triggered by
                // BridgeCreated and by the end of open joining.
                UpdatedSettings.Clear();
                UpdatedCircuitSettings.Clear();
                LoadingStatus = LoadingStatus.Loaded;
            }
            catch (Exception err)
            {
                LoadingStatus = LoadingStatus.Failed;
                ErrorMessage = err.Message;
            }
        }
        /// <summary>
        /// Copies only CommStatus onto the node that Network.FindNode returns, and ignores ids it
        /// does not find. CommErrors is not recomputed here.
        /// </summary>
        private void UpdateDeviceCommStatus(NodeData nodeData)
        {
            NodeData? node = Network.FindNode(nodeData.Id);

            if (node != null)
            {
                node.CommStatus = nodeData.CommStatus;
                InvokeAsync(StateHasChanged);
            }
        }
        /// <summary>
        /// Same pattern as UpdateDeviceCommStatus, but it copies only Status.
        /// </summary>
        private void OnStatusUpdate(NodeData nodeData)
        {
            NodeData? node = Network.FindNode(nodeData.Id);

            if (node != null)
            {
                node.Status = nodeData.Status;
                InvokeAsync(StateHasChanged);
            }
        }

        /// <summary>
        /// Only users in the Admin or Manager role can start a tree drag. The role task is read
        /// through Result, which blocks until the authentication state is available. A permitted
        /// drag clears the selection.
        /// </summary>
        protected void OnTreeNodeDragStart(NodeData draggedItem)
        {
          
            var role = CheckUserRole();
            if (!role.Result.IsInRole("Admin") && !role.Result.IsInRole("Manager"))
            {
                return;
            }

            DraggedItem = draggedItem;
            SelectedItem = new NodeData();

            // Queues a render without awaiting it in this synchronous handler. The thread-pool
            // task hands the actual render back to the component through InvokeAsync.
            Task.Run(async () =>
            {
                await InvokeAsync(StateHasChanged);
            });
        }

        protected void OnTreeNodeDragEnd()
        {
            Task.Run(async () =>
            {
                await InvokeAsync(StateHasChanged);
            });
        }

        /// <summary>
        /// Only assigned nodes become selected. Clicking an unassigned item leaves the previous
        /// selection in place but still re-renders.
        /// </summary>
        protected void OnTreeNodeClick(NodeData item)
        {
            if (item.Assigned)
            {
                SelectedItem = item;
            }
            Task.Run(async () =>
            {
                await InvokeAsync(StateHasChanged);
            });
        }

        /// <summary>
        /// The branch is chosen by Id and ParentId after
        /// NetworkChanges.RemovePreviousLocationChange. Both empty means a new device from a
        /// template. An Id with no parent means an unassigned item being placed. Both set means a
        /// move within the tree. An empty Id with a parent set matches no branch and only resets
        /// the drag.
        /// </summary>
        protected async void OnTreeNodeDropAsync(NodeData draggedItem, NodeData droppedItem)
        {
            draggedItem = NetworkChanges.RemovePreviousLocationChange(draggedItem);
            if (draggedItem.Id == Guid.Empty && draggedItem.ParentId == Guid.Empty)
            {
                // The dialog receives a fresh node that carries only Name, Type and Category,
                // together with NetworkChanges and Network, so that the dialog itself can add the
                // node to the pending changes.
                var node = new NodeData { Name = draggedItem.Name, Type = draggedItem.Type, Category = draggedItem.Category };
                try
                {
                    var options = new ModalDialogOptions
                    {
                        Style = "liquid-modal-dialog new-device-modal-body",
                        BackgroundClickToClose = false,
                        ShowCloseButton = false,
                    };

                    var parameters =
                        new ModalDialogParameters
                        {
                            {"Node", node},
                            {"Parent", droppedItem},
                            {"NetworkChanges", this.NetworkChanges},
                            { "Network",  this.Network}
                        };

                    var result = await ModalDialog.ShowDialogAsync<NewDeviceModal>($"Create New {node.Category}", options, parameters);
                    if (result.Success)
                    {
                        var newNode = result.ReturnParameters.Get<NodeData>("Node");
                        if (newNode.Id != Guid.Empty)
                        {
                            // The selection must point at the new node before UpdateSetting runs,
                            // because UpdateSetting files each returned setting under
                            // SelectedItem.Id. A new device is then saved immediately, without the
                            // usual confirmation.
                            this.SelectedItem = this.Network.FindNode(newNode.Id);
                            foreach (var setting in result.ReturnParameters.Get<List<ConfigurationSetting>>("Settings"))
                            {
                                this.UpdateSetting(setting, setting.Value);
                            }
                        }
                      
                        // SaveChangesAsync sets this back to false at its end, on both success and
                        // failure.
                        this.saving = true;
                        await SaveChangesAsync();
                    }
                    else
                    {
                        // On cancel, the first change recorded for the returned node is undone.
                        // SingleOrDefault throws if more than one entry matches that id; the catch
                        // below turns that into an error toast.
                        var node2 = result.ReturnParameters.Get<NodeData>("Node");
                        NodeChanges entry = this.NetworkChanges.Nodes.SingleOrDefault(nodeChanges => nodeChanges.NodeId == node2.Id);
                        var undo = entry?.Changes.FirstOrDefault<INetworkChange>();

                        if (undo != null)
                        {
                            this.UndoChange(undo);
                        }
                    }
                }
                catch (Exception err)
                {
                    Toaster.Add(err.Message, MatToastType.Danger, "Error");
                }
                finally
                {
                    // Reset here as well because the new-device path can leave through the catch
                    // block.
                    DraggedItem = new NodeData();
                }
            }
            else if (draggedItem.Id != Guid.Empty && draggedItem.ParentId == Guid.Empty)
            {
                // Placing an unassigned item in the tree also moves the selection to it.
                NetworkChanges.MoveUnassigned(draggedItem, droppedItem);
                SelectedItem = draggedItem;
            }
            else if (draggedItem.Id != Guid.Empty && draggedItem.ParentId != Guid.Empty)
            {
                NetworkChanges.MoveNode(draggedItem, droppedItem);
            }
            DraggedItem = new NodeData();

            await InvokeAsync(StateHasChanged);
        }

        protected void OnToolboxDragStart(NodeData item)
        {
            // A later drop routes on this item's Id and ParentId, so a template with both empty
            // takes the new-device path.
            DraggedItem = item;

            Task.Run(async () =>
            {
                await InvokeAsync(StateHasChanged);
            });
        }

        protected void OnToolboxClick(NodeData item)
        {
            // Clicking a toolbox item adds it under the current selection when
            // NetworkHelper.CanAddChild allows it, by reusing the drop handler. That call is not
            // awaited, so the render below may happen before the dialog closes.
            if (SelectedItem.Id != Guid.Empty)
            {
                var selectedItem = Network.FindNode(SelectedItem.Id);
                if (NetworkHelper.CanAddChild(selectedItem, item))
                {
                    OnTreeNodeDropAsync(item, selectedItem);
                }
            }

            Task.Run(async () =>
            {
                await InvokeAsync(StateHasChanged);
            });
        }

        protected async void OnRemoveClick(NodeData item)
        {
            // The default button is No (Button2). The message names SelectedItem, not the item
            // that was passed in.
            var result = await ModalDialog.ShowMessageBoxAsync("Remove Node", $"Are you sure you want to remove {SelectedItem.Name}?", MessageBoxButtons.YesNo, MessageBoxDefaultButton.Button2);
            if (result == MessageBoxDialogResult.Yes)
            {
                OnRemove(item);
            }
        }

        /// <summary>
        /// A controller always triggers the settings-loss warning before any checks. The removal is
        /// refused when the selection has children and the item is named "Remove". A childless
        /// selection is removed from the tree, and the selection moves to its parent. Any other
        /// case treats the item as unassigned and selects the first top-level child.
        /// </summary>
        protected async void OnRemove(NodeData item)
        {
            if (SelectedItem.Category == NodeCategory.Controller)
            {
                var options = new ModalDialogOptions
                {
                    Style = "liquid-modal-dialog alarm-modal-body",
                    BackgroundClickToClose = true
                };

                var parameters =
                    new ModalDialogParameters
                    {
                        { "AlertMessage", $"Deleting {SelectedItem.Name} will result in this controller's settings being lost. To undo, remove change from Network Changes pane." }
                    };

                await ModalDialog.ShowDialogAsync<AlertModal>($"Warning", options, parameters);
            }

            // A node with children cannot be removed; the pending network changes are kept.
            if (SelectedItem.Id != Guid.Empty && SelectedItem.HasChildren && item.Name.Equals("Remove"))
            {
                await ModalDialog.ShowMessageBoxAsync("Remove Node", $"A network node with children cannot be removed.", MessageBoxButtons.Ok, MessageBoxDefaultButton.Button1);
                return;
            }

            if (SelectedItem.Id != Guid.Empty && !SelectedItem.HasChildren)
            {
                var node = Network.FindNode(SelectedItem.ParentId);

                NetworkChanges.RemoveNode(SelectedItem, node);
                // SelectedItem still refers to the removed node at this point, so its ParentId
                // moves the selection to the former parent, or to an empty node.
                SelectedItem = Network.FindNode(SelectedItem.ParentId) ?? new NodeData();
            }
            else
            {
                NetworkChanges.RemoveUnassignedNode(item);
                SelectedItem = Network.Children.FirstOrDefault() ?? new NodeData();
            }

            await InvokeAsync(StateHasChanged);
        }

        protected void OnFilterCommErrorsClicked()
        {
            // Flips the flag, then re-filters with both flags so the two toggles combine.
            FilterCommErrors = !FilterCommErrors;

            FilterNetwork(Network, commError: FilterCommErrors, pendingFirmwareUpdate: FilterPendingFirmwareUpdates);
        }
        protected void OnFilterPendingFirmwareUpdates()
        {
            FilterPendingFirmwareUpdates = !FilterPendingFirmwareUpdates;

            FilterNetwork(Network, commError: FilterCommErrors, pendingFirmwareUpdate: FilterPendingFirmwareUpdates);
        }

        protected void OnFilterChanged(ChangeEventArgs e)
        {
            // The Filter setter already re-filters, so this runs FilterNetwork a second time with
            // the same inputs.
            Filter = e.Value.ToString();
            FilterNetwork(Network, commError: FilterCommErrors, pendingFirmwareUpdate: FilterPendingFirmwareUpdates);
        }

        /// <summary>
        /// Recursively marks visibility and returns true when the node or any descendant passes. A
        /// node passes if its name contains Filter ignoring case, and also has a comm error when
        /// that flag is on, and a non-blank pending firmware version when that flag is on. An empty
        /// filter text matches any non-null name, and a null name never passes.
        /// </summary>
        private bool FilterNetwork(NodeData? root, bool parentMatch = false, bool commError = false, bool pendingFirmwareUpdate = false)
        {
            var isChildNodePassedFilter = false;
            if (root == null)
            {
                return false;
            }

            root.PassedFilter = root.Name?.ToLower().Contains(Filter.ToLower()) ?? false;
            if (commError)
            {
                root.PassedFilter = root.PassedFilter && root.CommError;
            }

            if (pendingFirmwareUpdate)
            {
                root.PassedFilter = root.PassedFilter && !string.IsNullOrWhiteSpace(root.PendingFirmwareVersion);
            }

            foreach (var child in root.Children)
            {
                // Children are told that a match exists above them when this node passed or an
                // ancestor did, so that every node under a match stays visible.
                if (FilterNetwork(child, root.PassedFilter || parentMatch, commError, pendingFirmwareUpdate))
                {
                    isChildNodePassedFilter = true;
                }
            }

            // Example, filter "pump" on Site "Plant" > "Pump A" > "C1". "C1" fails its own test
            // but sits under a match, so it is shown collapsed. "Pump A" passes with no passing
            // child, so it is shown collapsed. "Plant" has a passing child, so it is expanded and
            // shown, and the call returns true.
            if (isChildNodePassedFilter)
            {
                root.Collapsed = false;
                root.ShowOnFilter = true;
            }
            else if (parentMatch)
            {
                root.Collapsed = true;
                root.ShowOnFilter = true;
            }
            else if (root.PassedFilter)
            {
                root.Collapsed = true;
                root.ShowOnFilter = true;
            }
            else
            {
                root.ShowOnFilter = false;
            }

            // This runs at every node visited, so while any filter is active the selection is
            // cleared and one render is queued per node.
            if (!string.IsNullOrEmpty(Filter) || FilterCommErrors || FilterPendingFirmwareUpdates)
            {
                SelectedItem = new NodeData();
            }

            Task.Run(async () =>
            {
                await InvokeAsync(StateHasChanged);
            });

            return root.PassedFilter || isChildNodePassedFilter;
        }

        private void FilterNetworkListView(NodeData root)
        {
            if (root == null)
            {
                return;
            }

            root.PassedFilter = root.Name?.ToLower().Contains(Filter.ToLower()) ?? false;

            foreach (var child in root.Children)
            {
                FilterNetwork(child, root.PassedFilter);
            }

            if (root.PassedFilter)
            {
                root.Collapsed = true;
                root.ShowOnFilter = true;
            }
            else
            {
                root.ShowOnFilter = false;
            }
        }

        protected void ToggleCollapse()
        {
            // Flips the page-wide flag and applies it to the whole tree.
            NetworkCollapsed = !NetworkCollapsed;
            CollapseAll(Network, NetworkCollapsed);
        }

        /// <summary>
        /// For each child, sets the collapsed flag of the parent node, not of the child, and skips
        /// Site nodes. Nodes without children are therefore never changed. Example, Site &gt;
        /// Controller &gt; Circuit: only the Controller's flag changes.
        /// </summary>
        private static void CollapseAll(NodeData? root, bool collapse = true)
        {
            if (root == null)
            {
                return;
            }

            foreach (var item in root.Children)
            {
                if (root.Type != NodeType.Site)
                {
                    root.Collapsed = collapse;
                }
                CollapseAll(item, collapse);
            }
        }

        /// <summary>
        /// Removes the change from NetworkChanges, then drops the matching pending circuit edit so
        /// UpdatedCircuitSettings does not keep a value for a change that no longer exists. A
        /// rename is handled only when the node has a pending list, through the when clause. Other
        /// change kinds only need the removal.
        /// </summary>
        protected void UndoChange(INetworkChange change)
        {
            NetworkChanges.RemoveChange(change);

            switch (change)
            {
                case RenameCircuitChange renameCircuitChange when UpdatedCircuitSettings.TryGetValue(change.Node.Id, out var circuitSettings):
                    var circuitToRemove = circuitSettings.FirstOrDefault(o => o.CircuitNumber == renameCircuitChange.CircuitNumber);
                    circuitSettings.Remove(circuitToRemove);
                    break;
                case SerialNumberCircuitChange serialNumberCircuitChange:
                    if (UpdatedCircuitSettings.TryGetValue(change.Node.Id, out var circuitSettingsToRemove))
                    {
                        var setting = circuitSettingsToRemove.FirstOrDefault(o => o.CircuitNumber == serialNumberCircuitChange.CircuitNumber);
                        circuitSettingsToRemove.Remove(setting);
                    }
                    break;
            }

            InvokeAsync(StateHasChanged);
        }

        protected async void OnSaveClicked()
        {
            saving = true;
            // Only Yes saves. The default button is No.
            var result = await ModalDialog.ShowMessageBoxAsync("Save Changes", "Are you sure you want to save changes?", MessageBoxButtons.YesNo, MessageBoxDefaultButton.Button2);
            if (result == MessageBoxDialogResult.Yes)
            {
                await SaveChangesAsync();
            }
        }

        /// <summary>
        /// Persists all queued changes, reloads, and points NetworkChanges at the new tree. On
        /// failure the status resets and the message is shown as a "Validation" toast, and the
        /// queued changes are not cleared here. The saving flag is cleared on both paths.
        /// </summary>
        protected async Task SaveChangesAsync()
        {
            try
            {
                SelectedItemParentId = SelectedItem.ParentId;
                SaveChangesStatus = UpdatingStatus.Updating;
                // Renders the Updating status before the save call so the progress state is
                // visible while waiting.
                await InvokeAsync(StateHasChanged);
                await NetworkChanges.SaveAllAsync();
                await LoadDataAsync();

                NetworkChanges.UpdateNetwork(Network);
                SaveChangesStatus = UpdatingStatus.None;
                // LoadDataAsync has already re-resolved SelectedItem into the new tree, so Active
                // is set on the reloaded node object.
                SelectedItem.Status = NetworkItemStatus.Active;
                SelectedItem = Network.FindNode(SelectedItem.Id) ?? new NodeData();
                await InvokeAsync(StateHasChanged);
                // The detail component is null until it has been rendered and referenced, hence
                // the null-conditional calls.
                NodeDetailComponent?.ReloadData();
                NodeDetailComponent?.ClearMappingObjects();

                // Mapping edits are considered saved, so both RTD dictionaries start empty again.
                RtdsToRemove.Clear();
                RtdsToAdd.Clear();
            }
            catch (Exception err)
            {
                SaveChangesStatus = UpdatingStatus.None;
                ErrorMessage = err.Message;
                Toaster.Add(err.Message, MatToastType.Danger, "Validation");
            }
            this.saving = false;
            await InvokeAsync(StateHasChanged);
        }

        protected void UpdateSetting(ConfigurationSetting setting, string newValue)
        {
            if (SelectedItem == null)
            {
                return;
            }

            // Controller settings are also sent for server validation on a thread-pool task. That
            // task is not awaited, and its result is not used here.
            if (SelectedItem.Category == NodeCategory.Controller)
            {
                Task.Run(async () =>
                {
                    await NetworkManagementService.ValidateControllerSettings(SelectedItem.ParentId, SelectedItem.Id, new List<ConfigurationSetting>() { setting });
                });
            }

            // Keeps one pending entry per SettingType: an existing entry of the same type is
            // removed before the copy is added.
            if (!UpdatedSettings.ContainsKey(SelectedItem.Id))
            {
                UpdatedSettings.Add(SelectedItem.Id, new List<ConfigurationSetting>());
            }
            else
            {
                var currentSetting = UpdatedSettings[SelectedItem.Id].FirstOrDefault(o => o.SettingType == setting.SettingType);
                UpdatedSettings[SelectedItem.Id].Remove(currentSetting);
            }

            // The copy carries the edit in RequestedValue, so the original setting object passed
            // in is left unchanged.
            var newSetting = ConfigurationSetting.Copy(setting);
            newSetting.RequestedValue = newValue;
            UpdatedSettings[SelectedItem.Id].Add(newSetting);

            // A name change is shown immediately on the selected node, whatever its status.
            if (setting.SettingType == "Name")
            {
                SelectedItem.Name = newValue;
            }

            // A node that has not been saved yet mirrors some settings directly onto its own
            // fields. A saved node records the edit in NetworkChanges instead.
            if (SelectedItem.Status == NetworkItemStatus.New)
            {
                // Addresses are normalised through int parsing. "0012" becomes Address "12", while
                // "abc" leaves Address unchanged.
                if (setting.SettingType == "ModbusAddress" && int.TryParse(newValue, out var newModbusAddress))
                {
                    SelectedItem.Address = newModbusAddress.ToString();
                }
                else if (setting.SettingType == "CANbusAddress" && int.TryParse(newValue, out var newCANbusAddress))
                {
                    SelectedItem.Address = newCANbusAddress.ToString();
                }

                if (setting.SettingType == "NumberOfCircuits" && int.TryParse(newValue, out var newCircuitNumber))
                {
                    SelectedItem.NumberOfChildren = newCircuitNumber;
                }

                if (setting.SettingType == "SerialNumber")
                {
                    SelectedItem.SerialNumber = newValue;
                }

                if(setting.SettingType == "SingleRead")
                {
                    // Only TC1818 and TC1818_SR switch variants. "yes" in any case gives
                    // TC1818_SR, "no" gives TC1818, and any other value keeps the current type.
                    if (SelectedItem.Type == NodeType.TC1818 || SelectedItem.Type == NodeType.TC1818_SR)
                    {
                        SelectedItem.Type = newValue.ToLower() switch
                        {
                            "yes" => NodeType.TC1818_SR,
                            "no" => NodeType.TC1818,
                            _ => SelectedItem.Type
                        };
                    }
                }

                // Applies only while the type is still plain ECM. For example, "cl" gives ECM_CL,
                // after which later Subtype edits no longer match this condition.
                if (setting.SettingType == "Subtype" && SelectedItem.Type == NodeType.ECM)
                {
                    SelectedItem.Type = newValue.ToUpper() switch
                    {
                        "C" => NodeType.ECM_C,
                        "CL" => NodeType.ECM_CL,
                        "CH" => NodeType.ECM_CH,
                        "L" => NodeType.ECM_L,
                        _ => SelectedItem.Type,
                    };
                }
            }
            else
            {
                NetworkChanges.UpdateSetting(SelectedItem, setting, newValue);
            }

            Task.Run(async () =>
            {
                await InvokeAsync(StateHasChanged);
            });

            Changes.StateChanged();
        }

        protected void UpdateCircuitSerialNumber(CircuitSetting originalSetting, string newValue)
        {
            // An empty input is stored as null. IsSerialNumberChanged compares against the
            // original setting, so typing the original serial "A1" back in gives false, while
            // clearing it gives true.
            newValue = string.IsNullOrEmpty(newValue) ? null : newValue;
            // When no list exists yet, circuitSettings stays null, so the edit starts from
            // originalSetting. Otherwise the existing entry for this circuit number is replaced,
            // and the with expression keeps any earlier rename on that entry.
            if (!UpdatedCircuitSettings.TryGetValue(SelectedItem.Id, out var circuitSettings))
            {
                UpdatedCircuitSettings.Add(SelectedItem.Id, new List<CircuitSetting>());
            }

            var currentSetting = circuitSettings?.FirstOrDefault(o => o.CircuitNumber == originalSetting.CircuitNumber) ?? originalSetting;
            circuitSettings?.Remove(currentSetting);

            var newSetting = currentSetting with
            {
                SerialNumber = newValue,
                IsSerialNumberChanged = originalSetting.SerialNumber != newValue,
            };

            UpdatedCircuitSettings[SelectedItem.Id].Add(newSetting);

            NetworkChanges.UpdateCircuitSerialNumber(SelectedItem, originalSetting, newValue);

            Changes.StateChanged();
        }

        /// <summary>
        /// Mirrors UpdateCircuitSerialNumber for the name. A pending serial edit on the same
        /// circuit carries over through the with expression. Names are not normalised to null.
        /// </summary>
        protected void RenameCircuit(CircuitSetting originalSetting, string newValue)
        {
            if (!UpdatedCircuitSettings.TryGetValue(SelectedItem.Id, out var circuitSettings))
            {
                UpdatedCircuitSettings.Add(SelectedItem.Id, new List<CircuitSetting>());
            }

            var currentSetting = circuitSettings?.FirstOrDefault(o => o.CircuitNumber == originalSetting.CircuitNumber) ?? originalSetting;
            circuitSettings?.Remove(currentSetting);

            var newSetting = currentSetting with
            {
                Name = newValue,
                IsNameChanged = originalSetting.Name != newValue
            };

            UpdatedCircuitSettings[SelectedItem.Id].Add(newSetting);

            NetworkChanges.RenameCircuit(SelectedItem, originalSetting, newValue);

            Changes.StateChanged();
        }

        protected void OnNetworkConfigDownload()
        {
            // Runs the download on a thread-pool task that is not awaited, so the method returns
            // at once and a failure is not reported here.
            Task.Run(() =>
            {
                return NetworkManagementService.DownloadNetworkConfigFile();
            });
        }
        protected void OnNetworkStopFirmwareUpdate()
        {
            // Fire-and-forget in the same way as the config download.
            Task.Run(() =>
            {
                return NetworkManagementService.StopNetworkFirmwareUpdate();
            });

        }
        /// <summary>
        /// Returns only the current principal. Callers perform the role test themselves.
        /// </summary>
        private async Task<ClaimsPrincipal> CheckUserRole()
        {
            var user = (await AuthenticationStateTask).User;

            return user;
        }

        /// <summary>
        /// The local flag flips before the service call, so the button state changes immediately.
        /// The service events later confirm it through OpenJoiningModeStarted and
        /// OpenJoiningModeStopped.
        /// </summary>
        protected void ToggleOpenJoin()
        {
            OpenJoinActive = !OpenJoinActive;
            if (OpenJoinActive)
            {
                Task.Run(() =>
                {
                    NetworkManagementService.StartOpenJoiningMode();
                });
            }
            else
            {
                Task.Run(() =>
                {
                    NetworkManagementService.StopOpenJoiningMode();
                });
            }
        }

        public void OpenJoiningModeStarted()
        {
            OpenJoinActive = true;
            InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// While inactive, the value is taken as sent and a positive value switches the mode on.
        /// While active, the smaller value wins unless the current value is 0. Example: current 30
        /// with a tick of 45 stays 30, a tick of 29 gives 29, and current 0 with a tick of 60 gives
        /// 60.
        /// </summary>
        public void CountDownTick(int secondsRemaining)
        {
            if (!OpenJoinActive)
            {
                RefreshTimeRemaining = secondsRemaining;
                if (secondsRemaining > 0)
                {
                    OpenJoinActive = true;
                }
            }
            else
            {
                RefreshTimeRemaining = RefreshTimeRemaining > 0 ? Math.Min(RefreshTimeRemaining, secondsRemaining) : secondsRemaining;
            }

            InvokeAsync(StateHasChanged);
        }

        public void OpenJoiningModeStopped()
        {
            RefreshTimeRemaining = 0;
            OpenJoinActive = false;

            // ReloadData returns at its first await, so ClearNetworkChanges runs before the new
            // data has arrived.
            ReloadData();
            NetworkChanges.ClearNetworkChanges();
            InvokeAsync(StateHasChanged);
        }

        public void Dispose()
        {
            // NetworkChanges is null until OnInitializedAsync has finished loading, so disposal
            // can happen before it exists.
            if (NetworkChanges != null)
            {
                NetworkChanges.NetworkStateChanged -= StateHasChanged;
            }
            // Every subscription made in OnInitializedAsync is detached here, so the shared
            // service stops calling back into a disposed page.
            UndoAction -= ClearRtd;
            NetworkManagementService.OpenJoiningModeBegan -= OpenJoiningModeStarted;
            NetworkManagementService.OpenJoiningModeCountDownUpdated -= CountDownTick;
            NetworkManagementService.OpenJoiningModeEnded -= OpenJoiningModeStopped;
            NetworkManagementService.UpdateCommStatus -= UpdateDeviceCommStatus;
            NetworkManagementService.BridgeCreated -= ReloadData;
            NetworkManagementService.OnDeviceRegistrationStatusUpdated -= OnStatusUpdate;
            NetworkManagementService.UpdateT2000CardManagementOperationIsProcessing -= UpdateT2000CardManagementOperationIsProcessing;
            NavigationManager.LocationChanged -= OnLocationChanged;
        }

        /// <summary>
        /// Adopts the caller's RTD dictionaries, then looks for a queued change on the selected
        /// node whose original setting has the same RtdId and SettingType. If such a change exists
        /// and has not reached Updated, it is undone and newValue is not recorded. Otherwise the
        /// new value is queued. A second edit of the same mapping before saving therefore cancels
        /// the first.
        /// </summary>
        protected void UpdateMapping(ConfigurationSetting setting, Dictionary<Guid, List<Guid>> rtdsToAdd, Dictionary<Guid, List<Guid>> rtdsToRemove ,string newValue)
        {
            RtdsToRemove = rtdsToRemove;
            RtdsToAdd = rtdsToAdd;

            INetworkChange undo = null;
            // SingleOrDefault throws if more than one NodeChanges entry exists for the selected
            // id.
            NodeChanges entry = this.NetworkChanges.Nodes.SingleOrDefault(nodeChanges => nodeChanges.NodeId == this.SelectedItem.Id);
            if (entry != null)
            {
                undo = entry.Changes.Where(x => x.OriginalSetting?.RtdId == setting.RtdId && x.OriginalSetting?.SettingType == setting.SettingType).FirstOrDefault<INetworkChange>();
            }

            if (undo != null && undo.UpdatingStatus != UpdatingStatus.Updated)
            {
                this.UndoChange(undo);
            }
            else
            {
                this.NetworkChanges.UpdateSetting(SelectedItem, setting, newValue);
            }

            StateHasChanged();
        }
    }
}
