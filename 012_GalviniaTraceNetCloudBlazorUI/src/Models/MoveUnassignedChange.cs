/*
 * Records moving a node out of the shared unassigned list into a target in the network tree, and
 * later saves that placement through the network service. ApplyChange checks that the target can
 * take the node, then attaches it, marks it assigned, removes it from the unassigned list and
 * raises its pending count. Undo puts it back in the list with no parent and its old status.
 * SaveChangeAsync works as in MoveNodeChange: it chooses the relocate call by category and reports
 * Updating, Failed or Updated through OnUpdateStatusChanged.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;
using Galvinia.TraceNetCloud.BlazorUI.Helper;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.Services;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models;

namespace Galvinia.TraceNetCloud.BlazorUI.Models
{
    public class MoveUnassignedChange : INetworkChange, ILocationChange
    {

        private readonly NetworkManagementService _networkService;
        private NodeData _item;
        private NodeData _target;
        private readonly NodeData _network;
        /// <summary>
        /// The same list object the caller passed in. ApplyChange and Undo change it in place, so
        /// the caller sees the node leave and return.
        /// </summary>
        private List<NodeData> _unassignedItems;
        private string _error;


        /// <summary>
        /// The node's status when this change was built, which Undo restores.
        /// </summary>
        private NetworkItemStatus _status;

        private UpdatingStatus _updatingStatus = UpdatingStatus.Waiting;

        public MoveUnassignedChange(NetworkManagementService networkService, NodeData item, NodeData target,
            NodeData network, List<NodeData> unassignedItems)
        {
            _networkService = networkService;
            _item = item ?? throw new System.ArgumentNullException(nameof(item));
            _target = target ?? throw new System.ArgumentNullException(nameof(target));
            _network = network;
            _unassignedItems = unassignedItems;
            _error = string.Empty;
            _status = item.Status;
        }

        public System.Action OnUpdateStatusChanged { get; set; }

        public NodeData Node => _item;

        public string Icon => "mdi mdi-home-group text-secondary";

        public string Message => "Moved from Unassigned Devices to " + _target.Type.ToString().ToLower() + " " + _target.Name;
        
        public string ErrorMessage => _error;

        public ChangeType Type => throw new System.NotSupportedException();

        public UpdatingStatus UpdatingStatus => _updatingStatus;

        public string OriginalValue { get; }

        public string UpdatedValue { get; set; }

        public ConfigurationSetting OriginalSetting { get; }

        /// <summary>
        /// Exceptions are caught and stored in ErrorMessage with the status Failed, so callers
        /// learn of a failure from UpdatingStatus rather than from a throw.
        /// </summary>
        public async Task SaveChangeAsync()
        {
            _updatingStatus = UpdatingStatus.Updating;
            UpdateStatusChanged();
            
            try
            {
                // Sends the ParentId that ApplyChange set to the target's id. A category outside
                // the three listed throws, and the catch records that as Failed.
                switch (_item.Category)
                {
                    case NodeCategory.NetworkDevice:
                        await _networkService.RelocateBonefish(_item.Id, _item.ParentId);
                        break;
                    case NodeCategory.Panel:
                        await _networkService.RelocatePanel(_item.Id, _item.ParentId);
                        break;
                    case NodeCategory.Controller:
                        await _networkService.RelocateController(_item.Id, _item.ParentId);
                        break;
                    default:
                        throw new System.NotSupportedException($"Moving a node of type {_item.Category} is not supported.");
                }
            }
            catch (System.Exception e)
            {
                _error = e.Message;
                _updatingStatus = UpdatingStatus.Failed;
                UpdateStatusChanged();
                return;
            }
            

            _updatingStatus = UpdatingStatus.Updated;
            // Only a successful save lowers the pending count raised by ApplyChange.
            _item.PendingChanges -= 1;
            UpdateStatusChanged();
        }

        public System.Guid? ApplyChange()
        {
            // NetworkHelper.CanAddChild decides whether the target accepts this node. If it does
            // not, nothing changes and null is returned.
            if (NetworkHelper.CanAddChild(_target, _item))
            {
                _item.ParentId = _target.Id;
                NodeDataHelper.SetAllAssigned(_item, true);
                // Clears Collapsed on the target so that its children, including the node just
                // added, are not hidden.
                _target.Collapsed = false;
                _target.Children.Add(_item);
                NodeDataHelper.SortNodeData(_target);
                // The node leaves the unassigned list only after it has been added to the target
                // and the target has been sorted.
                _unassignedItems.Remove(_item);
                _item.Status = NetworkItemStatus.Moved;
                _item.PendingChanges += 1;
                return _item.Id;
            }

            return null;
        }

        public bool Undo()
        {
            // Returns the node to the unassigned list, resets its assigned state and clears
            // ParentId to Guid.Empty. Collapsed on the target stays as ApplyChange left it. Any
            // exception makes Undo return false.
            try
            {
                _unassignedItems.Add(_item);
                NodeDataHelper.SetAllAssigned(_item, false);
                _item.ParentId = System.Guid.Empty;
                _target.Children.Remove(_item);
                _item.Status = _status;
                _item.PendingChanges -= 1;
                return true;
            }
            catch
            {
                return false;
            }
        }

        private void UpdateStatusChanged()
        {
            OnUpdateStatusChanged?.Invoke();
        }
    }
}
