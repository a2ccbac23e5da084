/*
 * Validates a sync config's circuits against circuit setting rules. A fixed map ties twelve
 * property names to settings. ValidateConfig reads each mapped property of every circuit by
 * reflection and passes it to Validate, which records any failure under the circuit id in the
 * caller's dictionary. The result is true only when every mapped property passes.
 */
using System.Collections.Generic;
using System.Reflection;

using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Helper;
using Galvinia.Util.TraceNetSyncConfig.DTO;
namespace Galvinia.TraceNetCloud.Domain.Helpers
{
    public static class TraceNetSyncConfigServiceHelper
    {
        /// <summary>
        /// A new map is built on each call; keys must match property names exactly, because the
        /// default string comparer is ordinal and case-sensitive.
        /// </summary>
        public static Dictionary<string, EmbryxCircuitSetting> TraceNetSyncConfigToEmbryxCircuitSettingMap()
        {
            return new Dictionary<string, EmbryxCircuitSetting>() {
                { "ControlBandInDegreesC", EmbryxCircuitSetting.TemperatureMaximum },
                { "MaintainTemperatureInDegreesC", EmbryxCircuitSetting.TemperatureMaintain },
                { "LowTemperatureAlarmInDegreesC", EmbryxCircuitSetting.TemperatureLowAlarm },
                { "HighTemperatureTripInDegreesC", EmbryxCircuitSetting.TemperatureHighTrip },
                { "HighTemperatureAlarmInDegreesC", EmbryxCircuitSetting.TemperatureHighAlarm },
                { "LowCurrentAlarmInAmps", EmbryxCircuitSetting.CurrentLowAlarm },
                { "HighCurrentAlarmInAmps", EmbryxCircuitSetting.CurrentHighAlarm },
                { "HighCurrentTripInAmps", EmbryxCircuitSetting.CurrentHighTrip },
                { "HighGroundCurrentAlarmInMilliamps", EmbryxCircuitSetting.GroundCurrentHighAlarm },
                { "HighGroundCurrentTripInMilliamps", EmbryxCircuitSetting.GroundCurrentHighTrip },
                { "PowerAtRTDFaultInPercent", EmbryxCircuitSetting.PowerOnSensorFault },
                { "PowerClampInPercent", EmbryxCircuitSetting.PowerClamp }
            };
        }

        public static bool ValidateConfig(ConfigDto config, Dictionary<int, Dictionary<EmbryxCircuitSetting, string>> validationResults)
        {
            var embryxCircuitSettingMap = TraceNetSyncConfigToEmbryxCircuitSettingMap();
            var allValid = true;
            foreach (var circuit in config.Circuits)
            {
                // Add throws if the id is already present, so duplicate circuit ids or a reused
                // results dictionary stop validation with an ArgumentException.
                validationResults.Add(circuit.ID, new Dictionary<EmbryxCircuitSetting, string>());
                var properties = circuit.GetType().GetProperties();
                foreach (var property in properties)
                {
                    var propertyName = property.Name;
                    if (!embryxCircuitSettingMap.ContainsKey(propertyName))
                    {
                        continue;
                    }
                    // Validate is called before the && so every setting is checked and recorded
                    // even after an earlier failure; with the operands reversed, && would
                    // short-circuit and skip the remaining settings.
                    allValid = Validate(embryxCircuitSettingMap[propertyName], circuit, property, validationResults[circuit.ID]) && allValid;
                }
            }
            return allValid;
        }

        /// <summary>
        /// Returns true when the value passes the type check and the corrected value string is
        /// non-empty. Example: if LowCurrentAlarmInAmps fails the type check, the dictionary gets
        /// CurrentLowAlarm mapped to "Validation for CurrentLowAlarm failed".
        /// </summary>
        private static bool Validate(EmbryxCircuitSetting embryxCircuitSetting, CircuitDto circuit, PropertyInfo info, IDictionary<EmbryxCircuitSetting, string> validationDictionary)
        {
            try
            {
                var actualValue = (string)info.GetValue(circuit);
                if (!EmbryxCircuitSettingValidationHelper.CheckCircuitSettingValueType(embryxCircuitSetting, actualValue))
                {
                    validationDictionary.Add(embryxCircuitSetting, $"Validation for {embryxCircuitSetting} failed");
                    return false;
                }
                var isValid = !string.IsNullOrEmpty(EmbryxCircuitSettingValidationHelper.GetCorrectedSettingValueString(embryxCircuitSetting, actualValue));
                if (!isValid)
                {
                    validationDictionary.Add(embryxCircuitSetting, $"Validation for {embryxCircuitSetting} failed");
                }
                return isValid;
            }
            catch (System.Exception e)
            {
                // Any exception, including an InvalidCastException when the property is not a
                // string, is stored as that setting's message instead of propagating.
                validationDictionary.Add(embryxCircuitSetting, e.Message);
                return false;
            }
        }
    }
}
