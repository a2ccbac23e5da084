/*
 * Records an undoable rename of one circuit, kept against its CircuitSetting. SaveChangeAsync
 * sends RenameCircuit with the circuit's id and UpdatedValue and reports progress through
 * OnUpdateStatusChanged, ending as Updated or Failed. ApplyChange is not supported, so the change
 * only acts through saving.
 */
using System;
using System.Threading.Tasks;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.Services;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models;

namespace Galvinia.TraceNetCloud.BlazorUI.Models
{
    public class RenameCircuitChange : INetworkChange
    {
        private readonly NetworkManagementService _networkService;
        private readonly NodeData _item;
        private readonly CircuitSetting _circuitSetting;
        private string _error;
        private UpdatingStatus _updatingStatus = UpdatingStatus.Waiting;

        public RenameCircuitChange(NetworkManagementService networkService, 
            NodeData item,
            CircuitSetting circuitSetting,
            string updatedName)
        {
            _networkService = networkService;
            _item = item;
            _circuitSetting = circuitSetting;
            UpdatedValue = updatedName;
            _error = string.Empty;
        }

        public Action OnUpdateStatusChanged { get; set; }
        public NodeData Node => _item;
        public string Icon => "mdi mdi-pencil text-orange";
        /// <summary>
        /// Reads the setting's current Name on each access.
        /// </summary>
        public string OriginalValue => _circuitSetting.Name;
        public int CircuitNumber => _circuitSetting.CircuitNumber;
        public string UpdatedValue { get; set; }
        /// <summary>
        /// For example, circuit 3 named "Heater" renamed to "Line A" gives "Renamed circuit #3 to
        /// Line A (Heater)". A blank name drops the part in brackets.
        /// </summary>
        public string Message => string.IsNullOrWhiteSpace(_circuitSetting.Name) 
            ? $"Renamed circuit #{_circuitSetting.CircuitNumber} to {UpdatedValue}"
            : $"Renamed circuit #{_circuitSetting.CircuitNumber} to {UpdatedValue} ({_circuitSetting.Name})";
        public string ErrorMessage => _error;

        public ChangeType Type => ChangeType.Update;
        public UpdatingStatus UpdatingStatus => _updatingStatus;
        public ConfigurationSetting OriginalSetting { get; }

        public async Task SaveChangeAsync()
        {
            _updatingStatus = UpdatingStatus.Updating;
            UpdateStatusChanged();
            try
            {
                // The call is keyed by CircuitId; the circuit number and the node's id are not
                // sent.
                await _networkService.RenameCircuit(_circuitSetting.CircuitId, UpdatedValue);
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
        /// Returns false only if the assignment throws.
        /// </summary>
        public bool Undo()
        {
            try
            {
                _circuitSetting.Name = OriginalValue;
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Always throws NotSupportedException, so callers must not apply this change to the tree.
        /// </summary>
        public Guid? ApplyChange()
        {
            throw new NotSupportedException();
        }

        private void UpdateStatusChanged()
        {
            OnUpdateStatusChanged?.Invoke();
        }
    }
}
