using System;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;

namespace Galvinia.TraceNetCloud.BlazorUI.Helper
{
    /// <summary>
    /// Provides helper methods for icon classes based on circuit power state.
    /// </summary>
    public static class IconClassHelper
    {
        /// <summary>
        /// Gets the CSS class for the power state icon.
        /// </summary>
        /// <param name="input">The input representing the power state.</param>
        /// <param name="isPillButton">Indicates if the button is a pill button.</param>
        /// <returns>The CSS class for the icon.</returns>
        public static string GetPowerStateClass(object input, bool isPillButton = false)
        {
            // input must not be null because ToString is called on it. An enum value, its name or
            // its number all parse to the same state.
            if (!Enum.TryParse(input.ToString(), out CircuitPowerStateSetting powerState))
            {
                return ""; // Return empty string if the power state is invalid or not specified.
            }

            string className = "";

            // States are grouped by icon, not by number. Over-temp states 80 and 90 share the
            // green online icon, while 82/92 look offline and 81/91 look like pumping.
            switch (powerState)
            {
                // Online
                case CircuitPowerStateSetting.Enabled:                               // 0 - Online
                case CircuitPowerStateSetting.Enabled_on:                      // 1 - Online + Auto Time
                case CircuitPowerStateSetting.Enabled_off:                         // 2 - Online + Keypad
                case CircuitPowerStateSetting.Enabled_inStartup:                         // 3 - Online + Web App
                // Process-only online
                case CircuitPowerStateSetting.Proportional:             // 60 - Online + Power - Active
                case CircuitPowerStateSetting.OnOff_Mech:          // 61 - Online + Power - Auto Timer
                case CircuitPowerStateSetting.OnOff_SSR:             // 62 - Online + Power - Keypad
                case CircuitPowerStateSetting.PASC_Mech:             // 63 - Online + Power - WebApp
                case CircuitPowerStateSetting.PASC_SSR:        // 64 - Online + Power - PowerSwitch
                case CircuitPowerStateSetting.EnabledPS:                 // 70 - Online + Ready To Operate
                case CircuitPowerStateSetting.EnabledAmbient:                           // 80 - Online + In Over Temp
                case CircuitPowerStateSetting.EnabledDual:                       // 90 - Online + In Over Temp (Aux)
                    className = "mdi mdi-power text-success";
                    break;
                
                // Offline
                case CircuitPowerStateSetting.Disabled:                              // 10 - Offline
                case CircuitPowerStateSetting.DisabledPS:                // 72 - Offline + Ready To Operate
                case CircuitPowerStateSetting.DisabledAmbient:                      // 82 - Offline + Over Temp
                case CircuitPowerStateSetting.DisabledDual:                  // 92 - Offline + Over Temp (Aux)
                    className = "mdi mdi-minus-circle-outline text-muted";
                    break;
                
                // Pumping
                case CircuitPowerStateSetting.ForcedOn:                              // 30 - Pumping Mode
                case CircuitPowerStateSetting.HardwareForcedOn:                      // 32 - Pumping + Manual On
                case CircuitPowerStateSetting.ForcedOnPS:               // 71 - Pumping + Ready To Operate
                case CircuitPowerStateSetting.ForcedOnAmbient:                     // 81 - Pumping + Over Temp
                case CircuitPowerStateSetting.ForcedOnDual:                 // 91 - Pumping + Over Temp (Aux)
                    className = "mdi mdi-flash text-info";
                    break;
                
                // Pumping off
                case CircuitPowerStateSetting.ForcedOff:                     // 31 - Pumping + Manual Off 
                // The pumping-off states keep the flash icon of pumping but are muted.
                case CircuitPowerStateSetting.HardwareForcedOff:                           // 33 - Pumping Off
                    className = "mdi mdi-flash text-muted";
                    break;
                
                // Power off
                case CircuitPowerStateSetting.Spare:                             // 40 - Power Off
                    className = "mdi mdi-power text-muted";
                    break;
                
                // Edit
                case CircuitPowerStateSetting.Tripped:                                 // 20 - Edit
                case CircuitPowerStateSetting.LoadShed:                      // 50 - Edit (Process Only)
                case CircuitPowerStateSetting.TrippedPS:                  // 73 - Edit + Ready To Operate
                case CircuitPowerStateSetting.TrippedAmbient:                        // 83 - Edit + Over Temp
                case CircuitPowerStateSetting.TrippedDual:                    // 93 - Edit + Over Temp (Aux)
                    className = "mdi mdi-power-cycle text-danger";
                    break;
                
                // A numeric value that parses but matches no listed case also gets no icon.
                default:
                    return ""; // Return empty string for unhandled states.
            }

            // Without the pill size, the result ends in a trailing space, for example "mdi
            // mdi-power text-muted ".
            return $"{className} {(isPillButton ? "mdi-36px" : "")}"; // Return the icon class with optional pill button size.
        }

    }
}
