/*
 * Circuit and controller settings access. It changes power and lockout states, reads panel
 * settings and controller options, and validates or updates circuit settings. Changes are reported
 * through two callback slots and a separately set plain action.
 */
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models;

namespace Galvinia.TraceNetCloud.BlazorUI.Interfaces;

public interface ISettingsService : IDataService
{
    Task ChangeCircuitPowerState(Guid circuitId, CircuitPowerStateSetting state);
    Task ChangeCircuitLockoutTagOutState(Guid circuitId, LockoutTagOutValue newState);

    Task<ConfigurationSettings> GetPanelDeviceSettings(Guid panelId);
    Task<List<SettingOption>> GetControllerSettingOptions(DeviceType controllerType, string settingType);
    Task UpdateCircuitSettings(Guid deviceId, List<ConfigurationSetting> settings);
    /// <summary>
    /// Validation returns a map from string keys to lists of strings, separate from the update
    /// call.
    /// </summary>
    Task<Dictionary<string, List<string>>> ValidateCircuitSettings(Guid circuitId, List<ConfigurationSetting> settings);

    void SetDataUpdatedAction(Action actionMethod);
    void InvokeRefresh();
    string ParseErrorKey(string settingTypeKey);
    Func<ConfigurationSetting, Task> SettingUpdated { get; set; }
    Action<bool> SettingsValidationUpdated { get; set; }
}
