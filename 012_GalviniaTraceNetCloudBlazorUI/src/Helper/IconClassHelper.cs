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
                case CircuitPowerStateSetting.Online:                               // 0 - Online
                case CircuitPowerStateSetting.OnlineAutoTimer:                      // 1 - Online + Auto Time
                case CircuitPowerStateSetting.OnlineKeypad:                         // 2 - Online + Keypad
                case CircuitPowerStateSetting.OnlineWebApp:                         // 3 - Online + Web App
                // Process-only online
                case CircuitPowerStateSetting.OnlineProcessOnly_Active:             // 60 - Online + Power - Active
                case CircuitPowerStateSetting.OnlineProcessOnly_AutoTimer:          // 61 - Online + Power - Auto Timer
                case CircuitPowerStateSetting.OnlineProcessOnly_Keypad:             // 62 - Online + Power - Keypad
                case CircuitPowerStateSetting.OnlineProcessOnly_WebApp:             // 63 - Online + Power - WebApp
                case CircuitPowerStateSetting.OnlineProcessOnly_PowerSwitch:        // 64 - Online + Power - PowerSwitch
                case CircuitPowerStateSetting.OnlineReadyToOperate:                 // 70 - Online + Ready To Operate
                case CircuitPowerStateSetting.InOverTemp:                           // 80 - Online + In Over Temp
                case CircuitPowerStateSetting.InOverTemp_Aux:                       // 90 - Online + In Over Temp (Aux)
                    className = "mdi mdi-power text-success";
                    break;
                
                // Offline
                case CircuitPowerStateSetting.Offline:                              // 10 - Offline
                case CircuitPowerStateSetting.OfflineReadyToOperate:                // 72 - Offline + Ready To Operate
                case CircuitPowerStateSetting.OfflineOverTemp:                      // 82 - Offline + Over Temp
                case CircuitPowerStateSetting.OfflineOverTemp_Aux:                  // 92 - Offline + Over Temp (Aux)
                    className = "mdi mdi-minus-circle-outline text-muted";
                    break;
                
                // Pumping
                case CircuitPowerStateSetting.Pumping:                              // 30 - Pumping Mode
                case CircuitPowerStateSetting.PumpingManualOn:                      // 32 - Pumping + Manual On
                case CircuitPowerStateSetting.Pumping_ReadyToOperate:               // 71 - Pumping + Ready To Operate
                case CircuitPowerStateSetting.Pumping_OverTemp:                     // 81 - Pumping + Over Temp
                case CircuitPowerStateSetting.Pumping_OverTemp_Aux:                 // 91 - Pumping + Over Temp (Aux)
                    className = "mdi mdi-flash text-info";
                    break;
                
                // Pumping off
                case CircuitPowerStateSetting.PumpingManualOff:                     // 31 - Pumping + Manual Off 
                // The pumping-off states keep the flash icon of pumping but are muted.
                case CircuitPowerStateSetting.PumpingOff:                           // 33 - Pumping Off
                    className = "mdi mdi-flash text-muted";
                    break;
                
                // Power off
                case CircuitPowerStateSetting.PowerOff:                             // 40 - Power Off
                    className = "mdi mdi-power text-muted";
                    break;
                
                // Edit
                case CircuitPowerStateSetting.Edit:                                 // 20 - Edit
                case CircuitPowerStateSetting.ProcessOnlyEdit:                      // 50 - Edit (Process Only)
                case CircuitPowerStateSetting.Edit_ReadyToOperate:                  // 73 - Edit + Ready To Operate
                case CircuitPowerStateSetting.Edit_OverTemp:                        // 83 - Edit + Over Temp
                case CircuitPowerStateSetting.Edit_OverTemp_Aux:                    // 93 - Edit + Over Temp (Aux)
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
