/*
 * Maps fixed strings onto control method, sensing type and relay type enum values. Matching is
 * exact and case-sensitive. Any unrecognised input, including null, falls back to a default value
 * rather than throwing.
 */
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values;

namespace Galvinia.TraceNetCloud.Dalrevik.Helper;

public class EmbryxCircuitSettingValuesHelper
{
    public static ControlMethodSetting ParseControlMethodSettingValue(string input)
    {
        switch (input)
        {
            // Text such as "On/Off", or a string with extra spaces, misses every case and gets the
            // default.
            case "on/off":
                return ControlMethodSetting.OnOff;
            case "on/off with soft start":
                return ControlMethodSetting.SoftStart;
            case "proportional":
                return ControlMethodSetting.Proportional;
            case "ambient proportional mechanical":
                return ControlMethodSetting.AmbientProportional;
            case "pid":
                return ControlMethodSetting.PID;
            default:
                // Unknown text maps to OnOff, which is the same result as "on/off".
                return ControlMethodSetting.OnOff;
        }
    }

    public static SensingTypeSetting ParseSensingTypeSettingValue(string input)
    {
        switch (input)
        {
            case "Line Sensing":
                return SensingTypeSetting.LineSensing;
            case "Ambient Sensing":
                return SensingTypeSetting.AmbientSensing;
            default:
                // Unknown text yields LineSensing.
                return SensingTypeSetting.LineSensing;
        }
    }

    public static RelayTypeSetting ParseRelayTypeSettingValue(string input)
    {
        switch (input)
        {
            case "mechanical":
                return RelayTypeSetting.Heater_MechanicalRelay;
            case "solidstate":
                return RelayTypeSetting.Heater_SSR;
            default:
                // Any value other than "mechanical" or "solidstate" yields the mechanical relay.
                return RelayTypeSetting.Heater_MechanicalRelay;
        }
    }
}
