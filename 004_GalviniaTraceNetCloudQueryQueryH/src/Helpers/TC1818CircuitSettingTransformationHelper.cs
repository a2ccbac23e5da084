/*
 * Rewrites a circuit detail view in place for TC1818-family controllers. It first forces any
 * positive heater percentage to full. Then, for current, ground current and temperature, it checks
 * the controller's trip management setting, and when that setting reads TripOnHigh it swaps the
 * alarm and trip entries of that pair. A missing setting or any other value leaves the pair as it
 * was.
 */
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Views;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Helpers
{
    internal static class TC1818CircuitSettingTransformationHelper
    {
        internal static void ModifyForTC1818(
            CircuitDetailView circuitDetail,
            DeviceType controllerType,
            IReadOnlyDictionary<string, ConfigurationSetting> controllerSettings)
        {
            // HasFlag passes when TC1818's bits are contained in controllerType.
            if (!controllerType.HasFlag(DeviceType.TC1818))
            {
                return;
            }

            // For example, 35 becomes 100, while 0 stays 0.
            if (circuitDetail.HeaterPercentage > 0)
            {
                circuitDetail.HeaterPercentage = 100;
            }

            // The match is an exact, case-sensitive comparison with the TripOnHigh name.
            if (controllerSettings.TryGetValue(EmbryxControllerSetting.CurrentAlarmsTripManagement.ToString(), out var highCurrentAlarm) &&
                highCurrentAlarm.Value == TripManagementSetting.TripOnHigh.ToString())
            {
                var currentAlarm = circuitDetail.HighCurrentAlarm;
                var currentTrip = circuitDetail.HighCurrentTrip;
                (currentTrip.SettingType, currentAlarm.SettingType) = (currentAlarm.SettingType, currentTrip.SettingType);

                circuitDetail.HighCurrentAlarm = currentTrip;
                circuitDetail.HighCurrentTrip = currentAlarm;
            }

            // The ground current and temperature pairs follow the same exchange of labels and then
            // slots, each driven by its own setting.
            if (controllerSettings.TryGetValue(EmbryxControllerSetting.GroundCurrentAlarmsTripManagement.ToString(), out var highCurrentGroundAlarm) &&
                highCurrentGroundAlarm.Value == TripManagementSetting.TripOnHigh.ToString())
            {
                var currentAlarm = circuitDetail.HighGroundCurrentAlarm;
                var currentTrip = circuitDetail.HighGroundCurrentTrip;
                (currentTrip.SettingType, currentAlarm.SettingType) = (currentAlarm.SettingType, currentTrip.SettingType);

                circuitDetail.HighGroundCurrentAlarm = currentTrip;
                circuitDetail.HighGroundCurrentTrip = currentAlarm;
            }

            if (controllerSettings.TryGetValue(EmbryxControllerSetting.TemperatureAlarmsTripManagement.ToString(), out var highTemperatureAlarm) &&
                highTemperatureAlarm.Value == TripManagementSetting.TripOnHigh.ToString())
            {
                var currentAlarm = circuitDetail.HighTemperatureAlarm;
                var currentTrip = circuitDetail.HighTemperatureTrip;
                (currentTrip.SettingType, currentAlarm.SettingType) = (currentAlarm.SettingType, currentTrip.SettingType);

                circuitDetail.HighTemperatureAlarm = currentTrip;
                circuitDetail.HighTemperatureTrip = currentAlarm;
            }
        }
    }
}
