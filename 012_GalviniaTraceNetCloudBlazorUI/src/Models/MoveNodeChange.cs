/*
 * Records moving a node from one parent to another in the network tree, first in memory and later
 * on the server. The constructor captures the node's current parent and status. ApplyChange
 * rewires the in-memory tree and raises the node's pending count, and Undo reverses this using the
 * captured parent and status. SaveChangeAsync sends the node's current ParentId to the relocate
 * call chosen by its category and reports each status step through OnUpdateStatusChanged.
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
    public class MoveNodeChange : INetworkChange, ILocationChange
    {

        private readonly NetworkManagementService _networkService;
        private NodeData _item;
        private NodeData _target;
        private NodeData _parent;
        private readonly NodeData _network;
        private List<NodeData> _unassignedItems;
        private string _error;


        /// <summary>
        /// The node's status when this change was built, which Undo restores.
        /// </summary>
        private NetworkItemStatus _status;

        private UpdatingStatus _updatingStatus = UpdatingStatus.Waiting;

        public MoveNodeChange(NetworkManagementService networkService, NodeData item, NodeData target,
            NodeData network, List<NodeData> unassignedItems)
        {
            _networkService = networkService;
            _item = item ?? throw new System.ArgumentNullException(nameof(item));
            _target = target ?? throw new System.ArgumentNullException(nameof(target));
            _network = network;
            _unassignedItems = unassignedItems;
            _error = string.Empty;
            // The old parent is looked up once here, so Message and Undo still reach it after
            // ApplyChange has overwritten ParentId.
            _parent = _network.FindNode(_item.ParentId);
            _status = item.Status;
        }

        public System.Action OnUpdateStatusChanged { get; set; }

        public NodeData Node => _item;

        public string Icon => "mdi mdi-home-group text-info";

        /// <summary>
        /// Uses the parent captured at construction, so the text reads the same before and after
        /// the move.
        /// </summary>
        public string Message => $"Moved from {_parent.Type.ToString().ToLower()} {_parent.Name} to {_target.Type.ToString().ToLower()} {_target.Name}";

        public string ErrorMessage => _error;

        public ChangeType Type => ChangeType.Move;

        public string Name => _item.Name;

        public UpdatingStatus UpdatingStatus => _updatingStatus;

        public string OriginalValue { get; }

        public string UpdatedValue { get; set; }

        public ConfigurationSetting OriginalSetting { get; }

        /// <summary>
        /// Reports Updating before the call, then either Failed or Updated, raising
        /// OnUpdateStatusChanged at each step. Exceptions are kept in ErrorMessage and are not
        /// rethrown.
        /// </summary>
        public async Task SaveChangeAsync()
        {
            _updatingStatus = UpdatingStatus.Updating;
            UpdateStatusChanged();

            try
            {
                // Sends the ParentId that ApplyChange set, so this must run after ApplyChange for
                // the new parent to reach the server. Any other category throws
                // NotSupportedException, and the catch turns that into Failed.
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
            // Only a successful save lowers the pending count that ApplyChange raised. A failure
            // leaves the count unchanged.
            _item.PendingChanges -= 1;
            UpdateStatusChanged();
        }

        public System.Guid? ApplyChange()
        {
            // Moves only when the target is not already the parent and accepts the node's type.
            // Otherwise nothing changes and null is returned, which NetworkChanges takes to mean
            // there is nothing to record.
            if (_parent.Id != _target.Id && NetworkHelper.GetAllowedTypes(_target).Contains(_item.Type))
            {
                _item.ParentId = _target.Id;
                // The node is added to the target, and the target is sorted, before the node is
                // taken off its old parent's children.
                _target.Children.Add(_item);
                NodeDataHelper.SortNodeData(_target);
                _parent.Children.Remove(_item);
                _item.Status = NetworkItemStatus.Moved;
                _item.PendingChanges += 1;
                return _item.Id;
            }

            return null;
        }

        public bool Undo()
        {
            try
            {
                // Puts the node back under the parent captured in the constructor with its old
                // status. Any exception from the list updates makes Undo return false instead of
                // throwing.
                _item.ParentId = _parent.Id;
                _item.Status = _status;
                _item.PendingChanges -= 1;
                _parent.Children.Add(_item);
                NodeDataHelper.SortNodeData(_parent);
                _target.Children.Remove(_item);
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
