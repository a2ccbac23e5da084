/*
 * Represents a queued change to one configuration setting of a network node, sent to the service
 * endpoint that matches the node's category. SaveChangeAsync writes UpdatedValue into the shared
 * setting's RequestedValue and calls the service with that setting as a one-element collection. It
 * moves the status from Waiting to Updating and then to Updated or Failed, raising
 * OnUpdateStatusChanged each time. The setting's RequestedValue at construction time is kept so
 * Undo can restore it. Value itself is never changed here; it feeds OriginalValue and the message,
 * which appends the current value in parentheses when it is not blank.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.Services;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models;

namespace Galvinia.TraceNetCloud.BlazorUI.Models;

public class UpdateSettingChange(NetworkManagementService networkService, NodeData item, ConfigurationSetting setting,
        string newValue, List<INetworkChange> changes)
    : INetworkChange
{
    private readonly NetworkManagementService _networkService = networkService;
    private readonly NodeData _item = item;
    private readonly ConfigurationSetting _setting = setting;
    /// <summary>
    /// Read once at construction, so this holds whatever RequestedValue was when the change was
    /// created, not when it was saved.
    /// </summary>
    private readonly string _originalRequestedValue = setting.RequestedValue;
    private readonly List<INetworkChange> _changes = changes;
    private string _error = string.Empty;
    private UpdatingStatus _updatingStatus = UpdatingStatus.Waiting;

    /// <inheritdoc />
    public Action OnUpdateStatusChanged { get; set; }

    /// <inheritdoc />
    public NodeData Node => _item;

    /// <inheritdoc />
    public string Icon => "mdi mdi-pencil text-orange";
    
    /// <inheritdoc />
    public string Message => string.IsNullOrWhiteSpace(_setting.Value) ? $"{_setting.DisplayName} changed to {UpdatedValue}" : $"{_setting.DisplayName} changed to {UpdatedValue} ({_setting.Value})";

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
        // Set before the service call and left in place if the call fails, until Undo restores the
        // earlier value.
        _setting.RequestedValue = UpdatedValue;

        try
        {
            switch (_item.Category)
            {
                case NodeCategory.Site:
                    await _networkService.UpdateSiteSettings(_item.Id, [_setting]);
                    break;
                case NodeCategory.Swordfish:
                    await _networkService.UpdateSwordfishSettings(_item.Id, [_setting]);
                    break;
                case NodeCategory.NetworkDevice:
                    await _networkService.UpdateBonefishSettings(_item.Id, [_setting]);
                    break;
                case NodeCategory.Controller:
                    // Controller settings are addressed by the parent node's id together with the
                    // controller's own id.
                    await _networkService.UpdateControllerSettings(_item.ParentId, _item.Id, [_setting]);
                    break;
                case NodeCategory.Circuit:
                    await _networkService.UpdateCircuitSettings(_item.Id, [_setting]);
                    break;
                case NodeCategory.Panel:
                    await _networkService.UpdatePanelSettings(_item.Id, [_setting]);
                    break;
                default:
                    // Any other category throws here, and the catch below turns that into the
                    // Failed status with the exception text as ErrorMessage.
                    throw new ArgumentOutOfRangeException();
            }
        }
        catch (Exception e)
        {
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
            // This sets RequestedValue back to the value it held before the save.
            _setting.RequestedValue = _originalRequestedValue;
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
