/*
 * Applies a named setting change to a dashboard circuit status view, handling only PowerState,
 * ProcessTag and LockoutTagOut and returning true only when the stored value changed. Each of
 * these properties is replaced rather than mutated: a with expression copies the current value
 * with one member changed and the copy is assigned back.
 */
using System;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Dashboard.Models;
namespace Galvinia.TraceNetCloud.BlazorUI.Helper
{
    public static class CircuitStatusHelper
    {

        public static bool UpdateCircuitSetting(this CircuitStatusView circuit, string settingType, string currentValue, string? requestedValue)
        {

            if (!Enum.TryParse<EmbryxCircuitSetting>(settingType, out var type))
            {
                return false;
            }

            switch (type)
            {
                case EmbryxCircuitSetting.PowerState:
                    if (circuit.PowerState.PowerStateValue == currentValue)
                        return false;

                    // Only currentValue is compared and stored; the copy keeps every other member
                    // of the old value.
                    circuit.PowerState = circuit.PowerState with { PowerStateValue = currentValue };
                    return true;
                    
                case EmbryxCircuitSetting.ProcessTag:
                    if (circuit.ProcessTag.ProcessTagValue == currentValue)
                        return false;

                    circuit.ProcessTag = circuit.ProcessTag with { ProcessTagValue = currentValue };
                    return true;
                   
                case EmbryxCircuitSetting.LockoutTagOut:
                    if (circuit.LockoutTagOut.LockoutTagOutValue == currentValue)
                        return false;

                    circuit.LockoutTagOut = circuit.LockoutTagOut with { LockoutTagOutValue = currentValue };
                    return true;
                   
                // Every other setting, thresholds included, returns false and leaves the view as
                // it was.
                default:
                    break;

            }
            return false;
        }

    }
}
