/*
 * Represents a queued change to one circuit's serial number. SaveChangeAsync sends UpdatedValue
 * with the circuit's CircuitId to the network service. It moves the status from Waiting to
 * Updating and then to Updated or Failed, raising OnUpdateStatusChanged at each step. The
 * CircuitSetting passed in is shared with the caller and is not written by the save; its current
 * serial number supplies OriginalValue and the message. The message appends the old serial in
 * parentheses only when it is not blank. For example, circuit 3 with no serial and UpdatedValue
 * "A1" gives "Updated Serial Number of circuit #3 to A1", while an old serial "B2" makes it end
 * "to A1 (B2)".
 */
using System;
using System.Threading.Tasks;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.Services;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models;

namespace Galvinia.TraceNetCloud.BlazorUI.Models;

public class SerialNumberCircuitChange(NetworkManagementService networkService, NodeData item, CircuitSetting circuitSetting,
        string updatedSerialNumber)
    : INetworkChange
{
    private readonly NetworkManagementService _networkService = networkService;
    private readonly NodeData _item = item;
    private readonly CircuitSetting _circuitSetting = circuitSetting;
    private string _error = string.Empty;
    private UpdatingStatus _updatingStatus = UpdatingStatus.Waiting;

    /// <inheritdoc />
    public Action OnUpdateStatusChanged { get; set; }

    /// <inheritdoc />
    public NodeData Node => _item;

    /// <inheritdoc />
    public string Icon => "mdi mdi-pencil text-orange";

    /// <inheritdoc />
    public string OriginalValue => _circuitSetting.SerialNumber;

    /// <inheritdoc />
    public int CircuitNumber => _circuitSetting.CircuitNumber;

    /// <inheritdoc />
    public string UpdatedValue { get; set; } = updatedSerialNumber;

    /// <inheritdoc />
    public string Message => string.IsNullOrWhiteSpace(_circuitSetting.SerialNumber)
        ? $"Updated Serial Number of circuit #{_circuitSetting.CircuitNumber} to {UpdatedValue}"
        : $"Updated Serial Number of circuit #{_circuitSetting.CircuitNumber} to {UpdatedValue} ({_circuitSetting.SerialNumber})";

    /// <inheritdoc />
    public string ErrorMessage => _error;

    /// <inheritdoc />
    public ChangeType Type => ChangeType.Update;

    /// <inheritdoc />
    public UpdatingStatus UpdatingStatus => _updatingStatus;

    /// <inheritdoc />
    public ConfigurationSetting OriginalSetting { get; }

    /// <inheritdoc />
    public async Task SaveChangeAsync()
    {
        _updatingStatus = UpdatingStatus.Updating;
        UpdateStatusChanged();

        try
        {
            // Only the circuit id and the new serial number are sent; any exception is caught
            // below.
            await _networkService.UpdateCircuitSerialNumber(_circuitSetting.CircuitId, UpdatedValue);
        }
        catch (Exception e)
        {
            // The exception text becomes ErrorMessage, and the status becomes Failed instead of
            // the error propagating to the caller.
            _error = e.Message;
            _updatingStatus = UpdatingStatus.Failed;
            UpdateStatusChanged();
            return;
        }

        _updatingStatus = UpdatingStatus.Updated;
        UpdateStatusChanged();
    }

    /// <inheritdoc />
    public bool Undo()
    {
        try
        {
            _circuitSetting.SerialNumber = OriginalValue;
            return true;
        }
        catch
        {
            return false;
        }
    }

    /// <inheritdoc />
    public Guid? ApplyChange()
    {
        throw new NotImplementedException();
    }

    private void UpdateStatusChanged()
    {
        OnUpdateStatusChanged?.Invoke();
    }
}
