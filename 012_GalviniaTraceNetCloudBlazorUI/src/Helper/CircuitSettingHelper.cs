/*
 * Applies one setting change, named by a string, to a circuit detail view and reports whether the
 * view was modified. The name is parsed into EmbryxCircuitSetting and a switch picks the matching
 * setting object on the circuit; for most settings both Value and RequestedValue are compared and,
 * if either differs, both are overwritten. False means the name matched no handled setting or the
 * view already held exactly those values.
 */
using System;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Views;

namespace Galvinia.TraceNetCloud.BlazorUI.Helper
{
    public static class CircuitSettingHelper
    {
        /// <summary>
        /// The circuit must be non-null once a handled setting is reached, because every case reads
        /// its members directly.
        /// </summary>
        public static bool UpdateCircuitSetting(this CircuitDetailView circuit, string settingType, string currentValue, string requestedValue)
        {


            // This overload of Enum.TryParse is case-sensitive and also accepts numeric strings; a
            // number with no matching member parses but then reaches the default case and returns
            // false.
            if (!Enum.TryParse<EmbryxCircuitSetting>(settingType, out var type))
                return false;

            switch (type)
            {
                case EmbryxCircuitSetting.CurrentHighAlarm:
                    // Strings are compared with ordinal equality, so "10" and "10.0" differ.
                    // Example: stored Value "10" and RequestedValue "12"; a call with "10" and
                    // "12" writes nothing and returns false, while "10" and "15" overwrites both
                    // and returns true.
                    if (circuit.HighCurrentAlarm.Value == currentValue && circuit.HighCurrentAlarm.RequestedValue == requestedValue)
                        return false;

                    // Both fields are written together even when only one differs, so the stored
                    // pair always matches the last call that returned true.
                    circuit.HighCurrentAlarm.Value = currentValue;
                    circuit.HighCurrentAlarm.RequestedValue = requestedValue;
                    return true;
                case EmbryxCircuitSetting.CurrentHighTrip:
                    if (circuit.HighCurrentTrip.Value == currentValue && circuit.HighCurrentTrip.RequestedValue == requestedValue)
                        return false;

                    circuit.HighCurrentTrip.Value = currentValue;
                    circuit.HighCurrentTrip.RequestedValue = requestedValue;
                    return true;
                // Each case below repeats the pattern of CurrentHighAlarm: compare both strings,
                // return false on an exact match, otherwise overwrite both and return true.
                case EmbryxCircuitSetting.CurrentLowAlarm:
                    if (circuit.LowCurrentAlarm.Value == currentValue && circuit.LowCurrentAlarm.RequestedValue == requestedValue)
                        return false;

                    circuit.LowCurrentAlarm.Value = currentValue;
                    circuit.LowCurrentAlarm.RequestedValue = requestedValue;
                    return true;
                case EmbryxCircuitSetting.GroundCurrentHighAlarm:
                    if (circuit.HighGroundCurrentAlarm.Value == currentValue && circuit.HighGroundCurrentAlarm.RequestedValue == requestedValue)
                        return false;

                    circuit.HighGroundCurrentAlarm.Value = currentValue;
                    circuit.HighGroundCurrentAlarm.RequestedValue = requestedValue;
                    return true;
                case EmbryxCircuitSetting.GroundCurrentHighTrip:
                    if (circuit.HighGroundCurrentTrip.Value == currentValue && circuit.HighGroundCurrentTrip.RequestedValue == requestedValue)
                        return false;

                    circuit.HighGroundCurrentTrip.Value = currentValue;
                    circuit.HighGroundCurrentTrip.RequestedValue = requestedValue;
                    return true;
                // PowerMaximum is kept in the MaintainPower setting object.
                case EmbryxCircuitSetting.PowerMaximum:
                    if (circuit.MaintainPower.Value == currentValue && circuit.MaintainPower.RequestedValue == requestedValue)
                        return false;

                    circuit.MaintainPower.Value = currentValue;
                    circuit.MaintainPower.RequestedValue = requestedValue;
                    return true;
                // PowerState is stored in CircuitStatus rather than in a member named after the
                // setting.
                case EmbryxCircuitSetting.PowerState:
                    if (circuit.CircuitStatus.Value == currentValue && circuit.CircuitStatus.RequestedValue == requestedValue)
                        return false;

                    circuit.CircuitStatus.Value = currentValue;
                    circuit.CircuitStatus.RequestedValue = requestedValue;
                    return true;
                case EmbryxCircuitSetting.ProcessTag:
                    // ProcessTag is a plain string with no requested value, so requestedValue
                    // plays no part and only currentValue decides the result.
                    if (circuit.ProcessTag == currentValue)
                        return false;

                    circuit.ProcessTag = currentValue;
                    return true;
                case EmbryxCircuitSetting.TemperatureHighAlarm:
                    if (circuit.HighTemperatureAlarm.Value == currentValue && circuit.HighTemperatureAlarm.RequestedValue == requestedValue)
                        return false;

                    circuit.HighTemperatureAlarm.Value = currentValue;
                    circuit.HighTemperatureAlarm.RequestedValue = requestedValue;
                    return true;
                case EmbryxCircuitSetting.TemperatureHighTrip:
                    if (circuit.HighTemperatureTrip.Value == currentValue && circuit.HighTemperatureTrip.RequestedValue == requestedValue)
                        return false;

                    circuit.HighTemperatureTrip.Value = currentValue;
                    circuit.HighTemperatureTrip.RequestedValue = requestedValue;
                    return true;
                // TemperatureLimiter, TemperatureLimiterMaximum and TemperatureLimiterTrip map to
                // MaintainLimiter, MaxLimiter and LimiterTrip respectively.
                case EmbryxCircuitSetting.TemperatureLimiter:
                    if (circuit.MaintainLimiter.Value == currentValue && circuit.MaintainLimiter.RequestedValue == requestedValue)
                        return false;

                    circuit.MaintainLimiter.Value = currentValue;
                    circuit.MaintainLimiter.RequestedValue = requestedValue;
                    return true;
                case EmbryxCircuitSetting.TemperatureLimiterMaximum:
                    if (circuit.MaxLimiter.Value == currentValue && circuit.MaxLimiter.RequestedValue == requestedValue)
                        return false;

                    circuit.MaxLimiter.Value = currentValue;
                    circuit.MaxLimiter.RequestedValue = requestedValue;
                    return true;
                case EmbryxCircuitSetting.TemperatureLimiterTrip:
                    if (circuit.LimiterTrip.Value == currentValue && circuit.LimiterTrip.RequestedValue == requestedValue)
                        return false;

                    circuit.LimiterTrip.Value = currentValue;
                    circuit.LimiterTrip.RequestedValue = requestedValue;
                    return true;
                case EmbryxCircuitSetting.TemperatureLowAlarm:
                    if (circuit.LowTemperatureAlarm.Value == currentValue && circuit.LowTemperatureAlarm.RequestedValue == requestedValue)
                        return false;

                    circuit.LowTemperatureAlarm.Value = currentValue;
                    circuit.LowTemperatureAlarm.RequestedValue = requestedValue;
                    return true;
                case EmbryxCircuitSetting.TemperatureMaintain:
                    if (circuit.MaintainTemperature.Value == currentValue && circuit.MaintainTemperature.RequestedValue == requestedValue)
                        return false;

                    circuit.MaintainTemperature.Value = currentValue;
                    circuit.MaintainTemperature.RequestedValue = requestedValue;
                    return true;
                // TemperatureMaximum is stored in ControlBand.
                case EmbryxCircuitSetting.TemperatureMaximum:
                    if (circuit.ControlBand.Value == currentValue && circuit.ControlBand.RequestedValue == requestedValue)
                        return false;

                    circuit.ControlBand.Value = currentValue;
                    circuit.ControlBand.RequestedValue = requestedValue;
                    return true;
                case EmbryxCircuitSetting.VoltageHighAlarm:
                    if (circuit.HighVoltageAlarm.Value == currentValue && circuit.HighVoltageAlarm.RequestedValue == requestedValue)
                        return false;

                    circuit.HighVoltageAlarm.Value = currentValue;
                    circuit.HighVoltageAlarm.RequestedValue = requestedValue;
                    return true;
                // LockoutTagOut follows the same pair rule as the numeric thresholds, with its
                // values compared as strings like the rest.
                case EmbryxCircuitSetting.LockoutTagOut:
                    if (circuit.LockoutTagOut.Value == currentValue && circuit.LockoutTagOut.RequestedValue == requestedValue)
                        return false;

                    circuit.LockoutTagOut.Value = currentValue;
                    circuit.LockoutTagOut.RequestedValue = requestedValue;
                    return true;
                // String equality treats two nulls as equal, so passing null where the stored
                // value is already null counts as no change for that half of the pair.
                case EmbryxCircuitSetting.ResistanceHighAlarm:
                    if (circuit.HighResistanceAlarm.Value == currentValue && circuit.HighResistanceAlarm.RequestedValue == requestedValue)
                        return false;

                    circuit.HighResistanceAlarm.Value = currentValue;
                    circuit.HighResistanceAlarm.RequestedValue = requestedValue;
                    return true;

                case EmbryxCircuitSetting.ResistanceLowAlarm:
                    if (circuit.LowResistanceAlarm.Value == currentValue && circuit.LowResistanceAlarm.RequestedValue == requestedValue)
                        return false;

                    circuit.LowResistanceAlarm.Value = currentValue;
                    circuit.LowResistanceAlarm.RequestedValue = requestedValue;
                    return true;

                case EmbryxCircuitSetting.VoltageLowAlarm:
                    if (circuit.LowVoltageAlarm.Value == currentValue && circuit.LowVoltageAlarm.RequestedValue == requestedValue)
                        return false;

                    circuit.LowVoltageAlarm.Value = currentValue;
                    circuit.LowVoltageAlarm.RequestedValue = requestedValue;
                    return true;
                // Enum members without a case here, and undefined numeric values from the parse,
                // reach the final return false without touching the circuit.
                default:
                    break;

            }
            return false;
        }
    }
}
