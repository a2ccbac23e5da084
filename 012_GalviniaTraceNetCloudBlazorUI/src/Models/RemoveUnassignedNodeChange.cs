/*
 * Records an undoable deletion of a node that sits in the unassigned list instead of in the
 * network tree. ApplyChange takes the node off the list and raises its PendingChanges.
 * SaveChangeAsync calls the delete operation for the node's category and reports progress through
 * OnUpdateStatusChanged. Undo appends the node back to the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.Services;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models;

namespace Galvinia.TraceNetCloud.BlazorUI.Models
{
    public class RemoveUnassignedNodeChange : INetworkChange, ILocationChange
    {
        private readonly NetworkManagementService _networkService;
        private readonly NodeData _item;
        private readonly NodeData _network;
        private readonly List<NodeData> _unassignedItems;
        private readonly NodeData _selectedItem;
        private string _error;
        private UpdatingStatus _updatingStatus = UpdatingStatus.Waiting;

        public RemoveUnassignedNodeChange(NetworkManagementService networkService, 
            NodeData item,
            NodeData network,
            NodeData selectedItem,
            List<NodeData> unassignedItems)
        {
            _error = string.Empty;
            _networkService = networkService;
            _item = item;
            _network = network;
            _unassignedItems = unassignedItems;
            _selectedItem = selectedItem;
        }

        public Action OnUpdateStatusChanged { get; set; }
        public NodeData Node => _item;
        public string Icon => "mdi mdi-trash-can text-danger";
        public string Message => $"Removed {_item.Name}";
        public string ErrorMessage => _error;
        public ChangeType Type => ChangeType.Remove;
        public UpdatingStatus UpdatingStatus => _updatingStatus;
        public string OriginalValue { get; }
        public string UpdatedValue { get; set; }
        public ConfigurationSetting OriginalSetting { get; }

        /// <summary>
        /// PendingChanges rises even when the list is empty or the id is absent and nothing is
        /// removed.
        /// </summary>
        public Guid? ApplyChange()
        {
            Remove(_unassignedItems, _item.Id);
            _item.PendingChanges += 1;
            return _item.Id;
        }

        public async Task SaveChangeAsync()
        {
            _updatingStatus = UpdatingStatus.Updating;
            UpdateStatusChanged();
            try
            {
                // No case handles None here, so a None-category node reaches default and throws.
                // The catch turns this into Failed, with the exception's message as the error.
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
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            catch (Exception ex)
            {
                // On failure PendingChanges is not lowered, so the node keeps counting an unsaved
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
        /// Appends at the end of the list, not at the node's former position. Any exception gives
        /// false.
        /// </summary>
        public bool Undo()
        {
            try
            {
                _unassignedItems.Add(_item);
                _item.PendingChanges -= 1;
                return true;
            }
            catch
            {
                return false;
            }
        }
        
        /// <summary>
        /// SingleOrDefault throws InvalidOperationException when two entries share the id, and that
        /// exception leaves ApplyChange. When no entry matches, the list is left unchanged.
        /// </summary>
        private void Remove(List<NodeData> unassignedItems, Guid itemId)
        {
            if (unassignedItems.Count == 0)
            {
                return;
            }

            var node = unassignedItems.SingleOrDefault(i => i.Id == itemId);
            if (node != null)
            {
                unassignedItems.Remove(node);
            }
        }
        private void UpdateStatusChanged()
        {
            OnUpdateStatusChanged?.Invoke();
        }
    }
}
