/*
 * Switches a circuit setting's type to a different type when a controller above the circuit has a
 * matching setting value. TransmogrifyHighAlarm finds the controllers by the parent of the
 * circuit's external id. For each controller it looks the circuit setting's type up in a fixed
 * table, reads the controller setting that the table names, and compares it with the table's
 * value. Types missing from the table are left as they are.
 */
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Domain.Interfaces;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;

namespace Galvinia.TraceNetCloud.Command.Helpers;

/// <summary>
/// Transforms circuit settings based on the controller's settings.
/// </summary>
public static class CircuitSettingTransmogrifier
{
    /// <summary>
    /// Keyed by the circuit setting type to replace. Each value names the controller setting to
    /// read, the circuit type to switch to, and the value that triggers the switch. All three
    /// entries trigger on LatchOff.
    /// </summary>
    private static readonly IReadOnlyDictionary<EmbryxCircuitSetting, SettingReplacementInfo> _transmogrificationDefinitions = new Dictionary<EmbryxCircuitSetting, SettingReplacementInfo>
    {
        {
            EmbryxCircuitSetting.TemperatureAlarmsTripManagement,
            new(
                EmbryxControllerSetting.TemperatureAlarmsTripManagement,
                EmbryxCircuitSetting.TemperatureTimelyTripManagement,
                TripManagementSetting.LatchOff.ToString()
            )
        },
        {
            EmbryxCircuitSetting.LowAlarmTripManagement,
            new(
                EmbryxControllerSetting.LowAlarmTripManagement,
                EmbryxCircuitSetting.FaultTimelyTripManagement,
                TripManagementSetting.LatchOff.ToString()
            )
        },
        {
            EmbryxCircuitSetting.CurrentAlarmsTripManagement,
            new(
                EmbryxControllerSetting.CurrentAlarmsTripManagement,
                EmbryxCircuitSetting.MoreThanCurrentTimelyTripManagement,
                TripManagementSetting.LatchOff.ToString()
            )
        }
    };

    public static void TransmogrifyHighAlarm(IMutateCircuitSetting circuitSetting, IControllerRepository controllerRepository)
    {
        if (circuitSetting is null) throw new ArgumentNullException(nameof(circuitSetting));
        if (controllerRepository is null) throw new ArgumentNullException(nameof(controllerRepository));

        // The list is built before any setting is changed. Every controller gets a turn, but after
        // a swap the new type is not a key in the table, so later controllers leave it alone.
        GetControllers(circuitSetting.ExternalId, controllerRepository)
            .ToList()
            .ForEach(controller => UpdateControllerSetting(circuitSetting, controller));
    }

    private static void UpdateControllerSetting(IMutateCircuitSetting circuitSetting, ControllerBase controller)
    {
        // Types outside the table return before any mutation, so UpdateSettingType is never called
        // for them.
        if (!_transmogrificationDefinitions.TryGetValue(circuitSetting.SettingType, out var settingReplacementInfo))
            return;

        var replacementSetting = GetReplacementSetting(circuitSetting.SettingType, settingReplacementInfo, controller);
        // This is still called when no match was found, passing back the unchanged type.
        circuitSetting.UpdateSettingType(replacementSetting);
    }

    private static EmbryxCircuitSetting GetReplacementSetting(EmbryxCircuitSetting currentSetting, SettingReplacementInfo replacementInfo, ControllerBase controller)
    {
        if (controller is null) throw new ArgumentNullException(nameof(controller));
        // A null match value is compared as an empty string, and case is ignored. For example, a
        // controller whose TemperatureAlarmsTripManagement reads "latchoff" turns
        // TemperatureAlarmsTripManagement into TemperatureTimelyTripManagement.
        if (controller.Settings.TryGetValue(replacementInfo.MatchSetting, out var controllerSetting)
            && (replacementInfo.MatchValue ?? string.Empty).Equals(controllerSetting.CurrentValue, StringComparison.InvariantCultureIgnoreCase))
            return replacementInfo.ReplacementSetting;
        // Reached when the controller lacks the setting or its value differs.
        return currentSetting;
    }

    /// <summary>
    /// The lookup uses the parent external id derived from the circuit's own id, so the controllers
    /// come from the level above the circuit.
    /// </summary>
    private static IEnumerable<ControllerBase> GetControllers(string externalId, IControllerRepository controllerRepository)
        => controllerRepository.GetByExternalId(externalId.GetParentExternalId(), false);

    /// <summary>
    /// Immutable row of the replacement table, set once through the constructor.
    /// </summary>
    private class SettingReplacementInfo
    {
        public SettingReplacementInfo(EmbryxControllerSetting matchSetting, EmbryxCircuitSetting replacementSetting, string? matchValue)
        {
            MatchSetting = matchSetting;
            ReplacementSetting = replacementSetting;
            MatchValue = matchValue;
        }

        public EmbryxControllerSetting MatchSetting { get; }
        public EmbryxCircuitSetting ReplacementSetting { get; }
        public string? MatchValue { get; }
    }
}
