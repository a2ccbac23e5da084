/*
 * Records an undoable removal of a node from its parent in the network tree. ApplyChange detaches
 * the node at once in the local tree, moves its direct children into the unassigned list and
 * raises the node's PendingChanges. SaveChangeAsync later calls the delete operation that matches
 * the node's category. Undo puts the node back under the same parent. The parent, network,
 * selected item and unassigned list come from the caller and are changed in place, so the calling
 * view sees each step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;
using Galvinia.TraceNetCloud.BlazorUI.Helper;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.Services;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models;

namespace Galvinia.TraceNetCloud.BlazorUI.Models
{
    public class RemoveNodeChange : INetworkChange, ILocationChange
    {
        private readonly NetworkManagementService _networkService;
        private readonly NodeData _item;
        private readonly NodeData _parent;
        private readonly NodeData _network;
        private readonly List<NodeData> _unassignedItems;
        private readonly NodeData _selectedItem;
        private string _error;
        /// <summary>
        /// Starts as Waiting. SaveChangeAsync moves it to Updating and then to Updated or Failed,
        /// raising OnUpdateStatusChanged after each step.
        /// </summary>
        private UpdatingStatus _updatingStatus = UpdatingStatus.Waiting;


        public RemoveNodeChange(NetworkManagementService networkService, 
            NodeData item,
            NodeData parent,
            NodeData network,
            NodeData selectedItem,
            List<NodeData> unassignedItems)
        {
            _error = string.Empty;
            _networkService = networkService;
            _item = item;
            _parent = parent;
            _network = network;
            _unassignedItems = unassignedItems;
            _selectedItem = selectedItem;
        }

        public Action OnUpdateStatusChanged { get; set; }
        public NodeData Node => _item;
        public string Icon => "mdi mdi-trash-can text-danger";
        /// <summary>
        /// Uses the parent's type in lower case. For example, a parent of type Panel named "P1"
        /// gives "Removed from panel P1".
        /// </summary>
        public string Message => $"Removed from {_parent.Type.ToString().ToLower()} {_parent.Name}";
        public string ErrorMessage => _error;
        public ChangeType Type => ChangeType.Remove;
        public UpdatingStatus UpdatingStatus => _updatingStatus;
        public string OriginalValue { get; }
        public string UpdatedValue { get; set; }
        public ConfigurationSetting OriginalSetting { get; }

        /// <summary>
        /// Searches the whole network, not only the parent, for the item. PendingChanges rises by
        /// one even if the item was not found, and a successful save or an Undo lowers it again.
        /// </summary>
        public Guid? ApplyChange()
        {
            Remove(_network, _item.Id);
            _item.PendingChanges += 1;
            return _item.Id;
        }

        public async Task SaveChangeAsync()
        {
            _updatingStatus = UpdatingStatus.Updating;
            UpdateStatusChanged();

            try
            {
                // A node of category None makes no call and still ends as Updated. A category with
                // no case throws inside the try, so it ends as Failed with that exception's
                // message.
                switch (_item.Category)
                {
                    case NodeCategory.Site:
                        await _networkService.DeleteSite(_item.Id);
                        break;
                    case NodeCategory.Swordfish:
                        await _networkService.DeleteSwordfish(_item.Id);
                        break;
                    case NodeCategory.Location:
                        await _networkService.DeleteLocation(_item.Id);
                        break;
                    case NodeCategory.NetworkDevice:
                        await _networkService.DeleteBonefish(_item.Id);
                        break;
                    case NodeCategory.Panel:
                        await _networkService.DeletePanel(_item.Id);
                        break;
                    case NodeCategory.Controller:
                        await _networkService.DeleteController(_item.Id);
                        break;
                    case NodeCategory.None:
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            catch (Exception ex)
            {
                // On failure PendingChanges stays raised, so the node still shows an unsaved
                // change.
                _error = ex.Message;
                _updatingStatus = UpdatingStatus.Failed;
                UpdateStatusChanged();
                return;
            }

            _updatingStatus = UpdatingStatus.Updated;
            _item.PendingChanges -= 1;
            UpdateStatusChanged();
        }

        /// <summary>
        /// Marks the whole subtree assigned again, re-adds it under the original parent and
        /// re-sorts that parent's children. The direct children that Remove moved to the unassigned
        /// list stay there. Any exception gives false.
        /// </summary>
        public bool Undo()
        {
            try
            {
                _item.ParentId = _parent.Id;
                NodeDataHelper.SetAllAssigned(_item, true);

                _parent.Children.Add(_item);
                
                NodeDataHelper.SortNodeData(_parent);
                _item.PendingChanges -= 1;
                return true;
            }
            catch
            {
                return false;
            }
        }
        
        /// <summary>
        /// Does nothing if the network is null or the id is not in it.
        /// </summary>
        private void Remove(NodeData root, Guid itemId)
        {
            if (root == null)
            {
                return;
            }

            var node = root.FindNode(itemId);
            if (node != null)
            {
                // Flags the whole subtree unassigned first. Only the direct children are then
                // detached; grandchildren stay under their own parents and travel with them.
                NodeDataHelper.SetAllAssigned(node, false);

                node.Children.ForEach(o =>
                {
                    o.ParentId = Guid.Empty;
                    o.Collapsed = true;
                    o.Assigned = false;
                });

                _unassignedItems.AddRange(node.Children);
                node.Children.Clear();
                _unassignedItems.OrderBy(o => o.Category == NodeCategory.Location)
                    .ThenBy(o => o.Category == NodeCategory.NetworkDevice)
                    .ThenBy(o => o.Category == NodeCategory.Panel)
                    .ThenBy(o => o.Category == NodeCategory.Controller)
                    .ThenBy(o => o.Category == NodeCategory.Device);

                // Detaches from the parent passed to the constructor.
                _parent.Children.Remove(node);

                // Changes the Id of the selected-item object shared with the caller, so the
                // selection no longer matches any node.
                _selectedItem.Id = Guid.Empty;

                _item.ParentId = Guid.Empty;
            }
        }
        
        private void UpdateStatusChanged()
        {
            OnUpdateStatusChanged?.Invoke();
        }
    }
}
