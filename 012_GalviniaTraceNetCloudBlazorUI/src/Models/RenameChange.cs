/*
 * Records a new name for a network node, kept against the node's name setting. The constructor
 * stores the requested name and builds the display message once. SaveChangeAsync sends the rename
 * for the category taken at construction and reports progress through OnUpdateStatusChanged.
 * ApplyChange is not supported, so this change only acts through saving, and Undo resets the name
 * setting's Value from its RequestedValue.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.Services;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models;

namespace Galvinia.TraceNetCloud.BlazorUI.Models
{
    public class RenameChange : INetworkChange
    {
        private readonly NetworkManagementService _networkService;
        private readonly NodeData _item;
        private readonly ConfigurationSetting _nameSetting;
        private readonly List<INetworkChange> _changes;
        /// <summary>
        /// Taken from the item in the constructor, so later changes to the item's Category do not
        /// change which rename call is made.
        /// </summary>
        private NodeCategory _category = NodeCategory.None;
        private string _message;
        private string _error;
        private UpdatingStatus _updatingStatus = UpdatingStatus.Waiting;

        public RenameChange(NetworkManagementService networkService, 
            NodeData item,
            ConfigurationSetting nameSetting, 
            string updatedName,
            List<INetworkChange> changes)
        {
            _networkService = networkService;
            _item = item;
            _nameSetting = nameSetting;
            UpdatedValue = updatedName;
            _changes = changes;
            _error = string.Empty;

            _category = _item.Category;
            
            // Built once, so a later change to UpdatedValue does not change it. For example, the
            // new name "Pump B" with current value "Pump A" gives "Renamed to Pump B (Pump A)". A
            // blank current value gives "Renamed to Pump B".
            if (string.IsNullOrWhiteSpace(_nameSetting.Value))
            {
                _message = $"Renamed to {updatedName}";
            }
            else
            {
                _message = $"Renamed to {updatedName} ({_nameSetting.Value})";
            }
        }

        public Action OnUpdateStatusChanged { get; set; }
        public NodeData Node => _item;
        public string Icon => "mdi mdi-pencil text-orange";
        /// <summary>
        /// Reads the setting's current Value on each access.
        /// </summary>
        public string OriginalValue => _nameSetting.Value;
        public string UpdatedValue { get; set; }
        public string Message => _message;
        public string ErrorMessage => _error;
        public ChangeType Type => ChangeType.Update;
        public UpdatingStatus UpdatingStatus => _updatingStatus;
        public ConfigurationSetting OriginalSetting => _nameSetting;

        public async Task SaveChangeAsync()
        {
            _updatingStatus = UpdatingStatus.Updating;
            UpdateStatusChanged();
            try
            {
                // Within Controller, a GenesisDuo is renamed through RenameDuo, which also takes
                // the parent id; other controllers use RenameController. None and any category
                // with no case throw and end as Failed.
                switch (_category)
                {
                    case NodeCategory.Site:
                        await _networkService.RenameSite(_item.Id, UpdatedValue);
                        break;
                    case NodeCategory.Swordfish:
                        await _networkService.RenameSwordfish(_item.Id, UpdatedValue);
                        break;
                    case NodeCategory.Location:
                        await _networkService.RenameLocation(_item.Id, UpdatedValue);
                        break;
                    case NodeCategory.NetworkDevice:
                        await _networkService.RenameBonefish(_item.Id, UpdatedValue);
                        break;
                    case NodeCategory.Panel:
                        await _networkService.RenamePanel(_item.Id, UpdatedValue);
                        break;
                    case NodeCategory.Controller:
                        if (Node.Type == NodeType.GenesisDuo)
                        {
                            await _networkService.RenameDuo(_item.Id, _item.ParentId, UpdatedValue);
                        }
                        else
                        {
                            await _networkService.RenameController(_item.Id, UpdatedValue);
                        }

                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            catch (Exception ex)
            {
                _error = ex.Message;
                _updatingStatus = UpdatingStatus.Failed;
                UpdateStatusChanged();
                return;
            }

            _updatingStatus = UpdatingStatus.Updated;
            UpdateStatusChanged();
        }

        /// <summary>
        /// Copies RequestedValue into Value. Any exception gives false.
        /// </summary>
        public bool Undo()
        {
            try
            {
                _nameSetting.Value = _nameSetting.RequestedValue;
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

        /// <summary>
        /// Always throws NotSupportedException, so callers must not apply this change to the tree.
        /// </summary>
        public Guid? ApplyChange()
        {
            throw new NotSupportedException();
        }
    }
}
