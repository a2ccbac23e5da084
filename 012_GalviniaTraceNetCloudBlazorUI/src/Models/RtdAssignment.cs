/*
 * Represents one pending add or removal of an RTD mapping on a configuration setting as a queued
 * network change. SaveChangeAsync moves the status from Waiting to Updating and then to Updated or
 * Failed, and raises OnUpdateStatusChanged at each step. Before calling the network service, it
 * records the requested value on the shared setting. Undo works on that same setting object and
 * passes the node and RTD ids to the callback supplied by the creator.
 */
using System;
using System.Threading.Tasks;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.Services;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models;

namespace Galvinia.TraceNetCloud.BlazorUI.Models;

public class RtdAssignment(NetworkManagementService networkService, NodeData item, ConfigurationSetting setting,
        Action<(Guid nodeId, Guid rtdId)> undoAction, string newValue)
    : INetworkChange
{
    private readonly NetworkManagementService _networkService = networkService;
    private readonly NodeData _item = item;
    private readonly ConfigurationSetting _setting = setting;
    private string _error = string.Empty;
    /// <summary>
    /// Callback that Undo passes the setting's NodeId and RtdId to; it may be null, because Undo
    /// only invokes it when it is set.
    /// </summary>
    public Action<(Guid nodeId, Guid rtdId)> _undoAction = undoAction;
    private UpdatingStatus _updatingStatus = UpdatingStatus.Waiting;

    /// <inheritdoc />
    public Action OnUpdateStatusChanged { get; set; }

    /// <inheritdoc />
    public NodeData Node => _item;

    /// <inheritdoc />
    public string Icon => "mdi mdi-pencil text-orange";

    /// <inheritdoc />
    public string Message => _setting.Remove ? $"Remove Mapping {_setting.DisplayName}" : $"Add Mapping {UpdatedValue}";

    /// <inheritdoc />
    public string ErrorMessage => _error;

    /// <inheritdoc />
    public ChangeType Type => ChangeType.Update;

    /// <inheritdoc />
    public string OriginalValue => _setting.Value;

    /// <inheritdoc />
    public string UpdatedValue { get; set; } = newValue;

    /// <inheritdoc />
    public UpdatingStatus UpdatingStatus => _updatingStatus;

    /// <inheritdoc />
    public ConfigurationSetting OriginalSetting => _setting;

    /// <inheritdoc />
    public async Task SaveChangeAsync()
    {
        _updatingStatus = UpdatingStatus.Updating;
        UpdateStatusChanged();
        // RequestedValue is written before the service call, so it holds UpdatedValue even when
        // the call fails; Undo later copies it into Value.
        _setting.RequestedValue = UpdatedValue;

        try
        {
            // The setting's Remove flag alone picks the operation and the message text;
            // UpdatedValue only feeds RequestedValue and the "Add Mapping" message.
            if (_setting.Remove)
            {
                await _networkService.RemoveRtdMapping(_setting.DeviceId, _setting.RtdId);
            }
            else
            {
                await _networkService.AddRtdMapping(_setting.DeviceId, _setting.RtdId, -1);
            }
        }
        catch (Exception e)
        {
            // Failures are not rethrown; callers read ErrorMessage and UpdatingStatus instead.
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
            _setting.Value = _setting.RequestedValue;
            _undoAction?.Invoke((_setting.NodeId, _setting.RtdId));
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
