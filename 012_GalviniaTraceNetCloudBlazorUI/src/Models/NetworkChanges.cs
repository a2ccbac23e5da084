/*
 * Collects pending edits to a network tree, grouped by node id, and saves them in one pass. Each
 * edit method builds an INetworkChange and applies or records it through AddNewChange, which links
 * the change's status callback to StateChanged and raises NetworkStateChanged. The _isSaved flag
 * marks a finished batch: the first edit after a save clears every old entry before adding the new
 * one. SaveAllAsync saves the recorded changes in turn, then sends one restart message for each
 * device of a network type whose remote setting was saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Galvinia.TraceNetCloud.BlazorUI.Enumerations;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.Services;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models;


namespace Galvinia.TraceNetCloud.BlazorUI.Models
{
    public class NetworkChanges
    {
        /// <summary>
        /// Keyed by node id. Each entry lists that node's changes in the order they were added.
        /// </summary>
        private readonly Dictionary<Guid, NodeChanges> _networkChanges;
        private readonly NetworkManagementService _networkService;
        private NodeData _network;
        private readonly List<NodeData> _unassignedItems;
        private readonly NodeData _selectedItem;
        private readonly Core.Interface.IIdentityGenerationService _identityGenerationService;

        public System.Action StateChanged;
        public System.Action NetworkStateChanged;
        /// <summary>
        /// Handed to each RtdAssignment change that UpdateSetting creates.
        /// </summary>
        public System.Action<(Guid,Guid)> _undoAction;
        private string _error;
        
        public string ErrorMessage => _error;
        public string Message => ErrorMessage;
        public UpdatingStatus UpdatingStatus => _updatingStatus;
        /// <summary>
        /// True at the start and after SaveAllAsync. While it is true, the next recorded change
        /// first clears every entry, so changes from the finished batch are dropped.
        /// </summary>
        public bool _isSaved = true;
        private UpdatingStatus _updatingStatus = UpdatingStatus.Waiting;
        
        public NetworkChanges(NetworkManagementService networkService, NodeData network, List<NodeData> unassignedItems,
            NodeData selectedItem, System.Action<(Guid,Guid)> undoAction, Core.Interface.IIdentityGenerationService identityGenerationService)
        {
            _networkChanges = new Dictionary<Guid, NodeChanges>();
            _undoAction = undoAction;
            _networkService = networkService;
            _network = network;
            _unassignedItems = unassignedItems;
            _selectedItem = selectedItem;
            _identityGenerationService = identityGenerationService;
        }
        
        /// <summary>
        /// True when no node has any change left. A node whose last change was undone keeps an
        /// entry with an empty list, and that still counts as saved.
        /// </summary>
        public bool Saved => _networkChanges.Count(node => node.Value.Changes.Any()) < 1;

                              
        public List<NodeChanges> Nodes => _networkChanges.Values.ToList();

        /// <summary>
        /// Changes built after this call use the new tree. Changes already recorded keep the tree
        /// they were given.
        /// </summary>
        public void UpdateNetwork(NodeData updatedNetwork)
        {
            _network = updatedNetwork;
        }
        
        /// <summary>
        /// Returns the id from ApplyChange, or null when the add was refused and nothing was
        /// recorded.
        /// </summary>
        public Guid? AddNode(NodeData item, NodeData target)
        {
            var change = new AddNodeChange(_networkService, item, target, _network, _unassignedItems, _identityGenerationService);
            var result = change.ApplyChange();
            AddNewChange(result, change);
            return result;
        }
        

        /// <summary>
        /// Keeps at most one change per setting type for a node. Any earlier change to the same
        /// setting is undone and dropped first, and a new one is added only when newValue differs
        /// from the stored value, so setting a value back to its original removes the edit.
        /// </summary>
        public void UpdateSetting(NodeData item, ConfigurationSetting setting, string newValue)
        {
            if (_isSaved)
            {
                ClearNetworkChanges();
            }
            if (!_networkChanges.ContainsKey(item.Id))
            {
                _networkChanges.Add(item.Id, new NodeChanges(item));
            }
            
            var changes = _networkChanges[item.Id].Changes;
            // Matches on SettingType. Changes whose OriginalSetting is null, such as the move
            // changes, are never matched.
            var existingSettingForNodeChanges = changes.FirstOrDefault(o =>
                o.OriginalSetting?.SettingType != null && o.OriginalSetting.SettingType == setting.SettingType);
            
            if (existingSettingForNodeChanges is not null)
            {
                // RemoveChange calls Undo first, and drops the earlier change only if that Undo
                // succeeds.
                RemoveChange(existingSettingForNodeChanges);
            }
            
            if (setting.Value != newValue)
            {
                
                INetworkChange change = null;

                // A "Name" setting becomes a rename, and a setting with a non-empty RtdId becomes
                // an RtdAssignment. Every other setting becomes a plain update.
                if (setting.SettingType == "Name")
                {
                    change = new RenameChange(_networkService, item, setting, newValue, _networkChanges[item.Id].Changes);
                }
                
                else if (setting.RtdId != Guid.Empty)
                {
                    // If a change for the same RtdId already exists, the method stops here, so no
                    // second assignment is recorded for that RtdId.
                    if(_networkChanges[item.Id].Changes.Any(x => x.OriginalSetting?.RtdId == setting.RtdId))
                    {
                        return;
                    }
                    change = new RtdAssignment(_networkService, item, setting, _undoAction, newValue);
                }
                else
                {
                    change = new UpdateSettingChange(_networkService, item, setting, newValue, _networkChanges[item.Id].Changes);
                }
                
                AddNewChange(item.Id, change);
            }
        }

        /// <summary>
        /// An earlier rename is found by its OriginalValue matching the circuit's current name. It
        /// is removed directly from the list without calling Undo, unlike in UpdateSetting.
        /// </summary>
        public void RenameCircuit(NodeData item, CircuitSetting circuitSetting, string updatedName)
        {
            if (!_networkChanges.TryGetValue(item.Id, out var nodeChanges))
            {
                nodeChanges = new NodeChanges(item);
                _networkChanges.Add(item.Id, nodeChanges);
            }
             
            var changes = nodeChanges.Changes;
            
            var existingSettingForNodeChanges = changes.FirstOrDefault(o => o.OriginalValue == circuitSetting.Name);
            if (existingSettingForNodeChanges is not null)
            {
                changes.Remove(existingSettingForNodeChanges);
            }

            if (circuitSetting.Name != updatedName)
            {
                var change = new RenameCircuitChange(_networkService, item, circuitSetting, updatedName);

                AddNewChange(item.Id, change);
            }
        }

        public void UpdateCircuitSerialNumber(NodeData item, CircuitSetting circuitSetting, string updatedSerialNumber)
        {
            if (!_networkChanges.TryGetValue(item.Id, out var nodeChanges))
            {
                nodeChanges = new NodeChanges(item);
                _networkChanges.Add(item.Id, nodeChanges);
            }

            var changes = nodeChanges.Changes;

            // An earlier serial number change is found by circuit number and original serial
            // number, and it is removed without Undo. A new change is added only when the value
            // actually differs.
            var existingSettingForNodeChanges = changes.FirstOrDefault(o =>
                o is SerialNumberCircuitChange change && change.CircuitNumber == circuitSetting.CircuitNumber &&
                change.OriginalValue == circuitSetting.SerialNumber);
            
            if (existingSettingForNodeChanges is not null)
            {
                changes.Remove(existingSettingForNodeChanges);
            }

            if (circuitSetting.SerialNumber != updatedSerialNumber)
            {
                SerialNumberCircuitChange change =
                    new SerialNumberCircuitChange(_networkService, item, circuitSetting, updatedSerialNumber);

                AddNewChange(item.Id, change);
            }
        }

        /// <summary>
        /// If ApplyChange refuses the move, it returns null and AddNewChange records nothing.
        /// </summary>
        public void MoveNode(NodeData item, NodeData target)
        {
            var change = new MoveNodeChange(_networkService, item, target, _network, _unassignedItems);
            var result = change.ApplyChange();
            
            AddNewChange(result, change);
        }

        public void MoveUnassigned(NodeData item, NodeData target)
        {
            var change = new MoveUnassignedChange(_networkService, item, target, _network, _unassignedItems);
            var result = change.ApplyChange();
            AddNewChange(result, change);
        }

        public void RemoveNode(NodeData item, NodeData parent)
        {
            RemoveNodeChange change = new RemoveNodeChange(_networkService, item, parent, _network, _selectedItem, _unassignedItems);
            var nodeRemoved = change.ApplyChange();
            if (nodeRemoved != null)
            {
                NetworkStateChanged();
            }

            // Passing true clears the node's earlier changes without undoing them, so the removal
            // replaces them rather than stacking on top of them.
            AddNewChange(nodeRemoved, change, true);
        }
        
        public void RemoveUnassignedNode(NodeData item)
        {
            var change = new RemoveUnassignedNodeChange(_networkService, item, _network, _selectedItem, _unassignedItems);
            var nodeRemoved = change.ApplyChange();
            if (nodeRemoved != null)
            {
                NetworkStateChanged();
            }

            AddNewChange(nodeRemoved, change, true);
        }

        public void RemoveUnsavedNode(NodeData node, NodeData parent)
        {
            // Expects the node to have an entry, because the indexer throws KeyNotFoundException
            // otherwise. The loop iterates over a copy because RemoveChange edits the list.
            var itemChanges = _networkChanges[node.Id].Changes;
            if (itemChanges != null)
            {
                foreach (var change in itemChanges.ToList())
                {
                    RemoveChange(change);
                }
            }
        }

        /// <summary>
        /// A null id means ApplyChange refused, so nothing is stored and no event fires. Otherwise
        /// the change is filed under id, and a node entry is created from change.Node when none
        /// exists. Then _isSaved is cleared and NetworkStateChanged is raised.
        /// </summary>
        private void AddNewChange(Guid? id, INetworkChange change, bool clearNode = false)
        {
            if (id==null)
            {
                return;
            }
            if (_isSaved)
            {
                ClearNetworkChanges();
            }

            if (clearNode)
            {
                ClearNodeChanges((Guid) id);
            }
            // Adds StateChanged as it stands at this moment. Handlers subscribed to StateChanged
            // later are not reached from this change.
            change.OnUpdateStatusChanged += StateChanged;
            if (_networkChanges.ContainsKey((Guid) id))
            {
                _networkChanges[(Guid) id].Changes.Add(change);
            }
            else
            {
                NodeChanges addNode = new NodeChanges(change.Node);
                addNode.Changes.Add(change);
                _networkChanges.Add((Guid) id, addNode);
            }

            _isSaved = false;
            NetworkStateChanged();
        }
        
        /// <summary>
        /// Undoes and drops the node's recorded move, if there is one, and returns that change's
        /// Node, which for both move types is the moved node itself. SingleOrDefault throws if the
        /// node has two location changes.
        /// </summary>
        public NodeData RemovePreviousLocationChange(NodeData node)
        {            
            if (_networkChanges.TryGetValue(node.Id, out var changes))
            {
                INetworkChange locationChange = changes.Changes.SingleOrDefault(c => c is ILocationChange);
                if (locationChange != null)
                {
                    NodeData oldLocation = locationChange.Node;
                    RemoveChange(locationChange);
                    return oldLocation;
                }
            }
            return node;
        }

        /// <summary>
        /// Drops the change only when its Undo returns true. Any exception, whether from Undo or
        /// from a missing node entry, is swallowed and reported as false.
        /// </summary>
        public bool RemoveChange(INetworkChange change)
        {
            try
            {
                if (change.Undo())
                {
                    _networkChanges[change.Node.Id].Changes.Remove(change);
                    return true;
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        public async Task SaveAllAsync()
        {

            // Does nothing until an edit has been recorded since the last save.
            if (_isSaved)
            {
                return;
            }
            HashSet<Guid> networkDeviceList = new HashSet<Guid>();

            var changes = _networkChanges.Values.SelectMany(itemChanges => itemChanges.Changes).ToList();
            // Site Id and Gateway Id changes may not be saved in the same batch. This check throws
            // before any change is sent, so none of the batch is saved.
            if(changes.Any(s => s.OriginalSetting?.SettingType.Equals(nameof(EmbryxNetworkDeviceSetting.SiteId)) ?? false))
            {
                if (changes.Any(s => s.OriginalSetting?.SettingType.Equals(nameof(EmbryxNetworkDeviceSetting.GatewayId)) ?? false))
                {
                    throw new Exception("Cannot change Site Id and Gateway Id simultaneously");
                }
            }
            
            // Works on a snapshot, so edits made during the awaits do not disturb the loop. The
            // currentlySaving filter is applied once, when the snapshot is taken, and each change
            // sets its node's flag only during its own save.
            foreach (var change in _networkChanges.Values.Where(x=>!x.currentlySaving).SelectMany(itemChanges => itemChanges.Changes).ToList())
            {
                _networkChanges[change.Node.Id].currentlySaving = true;
                // The move changes report failure through their status and do not throw, so for
                // them the loop carries on past a failed save.
                await change.SaveChangeAsync();
                if (!networkDeviceList.Contains(change.Node.Id))
                {
                    // Each node id is collected at most once, for network devices, bridges,
                    // repeaters and Swordfish whose saved change had a remote setting.
                    if (change.Node.Category is NodeCategory.NetworkDevice or NodeCategory.Bridge or NodeCategory.Repeater or NodeCategory.Swordfish &&
                        change.OriginalSetting?.IsRemoteSetting == true)
                    {
                        networkDeviceList.Add(change.Node.Id);
                    }
                }
                _networkChanges[change.Node.Id].currentlySaving = false;
            }

            // Restart messages go out only after every change in the snapshot has been saved, one
            // message per collected device.
            foreach (var networkDeviceId in networkDeviceList)
            {
                await _networkService.SendRestartMessage(networkDeviceId);
            }

            // Set regardless of individual failures, so the next edit clears this whole batch,
            // failed entries included.
            _isSaved = true;
        }

        public void ClearNetworkChanges()
        {
            // Drops every entry without calling Undo on any change.
            _networkChanges.Clear();
        }

        private void ClearNodeChanges(Guid id)
        {
            if (_networkChanges.TryGetValue(id, out var value))
            {
                value.Changes.Clear();
            }
        }

        private void UpdateStatusChanged()
        {
            NetworkStateChanged?.Invoke();
        }
    }    
}
