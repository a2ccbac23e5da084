/*
 * Builds the detail view for one circuit from a two-part SQL result, returning null if the circuit
 * row is missing or ambiguous. The first result set gives a single dynamic circuit row; its
 * controller type selects which controller settings are loaded and which circuit-setting metadata
 * is used to parse each stored setting string. Live readings and configured thresholds are read
 * from that row, and temperature values are converted to the site's display unit. The controller
 * settings are then applied by CircuitSettingTransformer, and the second result set supplies the
 * alarm dictionary, so the two grids must be read in that order.
 */
using System;
using Microsoft.Data.SqlClient;
using System.Linq;
using System.Collections.Generic;
using Dapper;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Views;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Helpers;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Helper;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Services;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits
{
    public partial class GetCircuitDetailQueryHandler : IQueryHandler<GetCircuitDetailQuery, CircuitDetailView>
    {
        /// <summary>
        /// Returns null when no circuit row exists, or when reading the row throws (for example on
        /// several matches); throws NotSupportedException when the circuit type text is not a
        /// DeviceType name.
        /// </summary>
        public CircuitDetailView Handle(GetCircuitDetailQuery query)
        {
            // ShowInList is true unless the parsed setting value equals this string exactly, so a
            // value of "0" hides the circuit and any other value, null included, shows it.
            const string noAlarmEvents = "0";

            CircuitDetailView circuitDetailView;


            // Only a target for the TryParse below; the default value never reaches the view,
            // because a failed parse throws.
            var deviceType = default(DeviceType);

            // Both using declarations are disposed when the method returns, the grid reader first
            // because it is declared later, so the connection stays open while the alarms are read
            // at the end.
            using var connection = new SqlConnection(_connectionStringProvider.DecryptedGenesisServerConnectionString);
            // Dapper's grid reader returns result sets strictly in sequence: the first Read takes
            // the circuit row and the Read near the end takes the alarm rows.
            using var results = connection.QueryMultiple(Sql, new { circuitId = query.CircuitId });

            // Typed as dynamic because the untyped Read returns dynamic rows; every column access
            // below is resolved at runtime, so a renamed column fails only when this method runs.
            dynamic circuitDatum = null;
            try
            {
                // May not find circuit
                circuitDatum = results.Read().SingleOrDefault();
            }
            catch (Exception e)
            {
                // May have more then one circuit
                _logHelper.LogException(e.Message, e);
            }

            // Covers both no row and the logged multiple-row exception; callers must handle a null
            // view.
            if (circuitDatum == null)
            {
                return null;
            }

            // Unlike the circuit type below, an unknown controller type is not caught here and
            // surfaces as Enum.Parse's ArgumentException.
            DeviceType controllerType = Enum.Parse<DeviceType>(circuitDatum.ControllerType);
            // The explicit cast is needed because passing dynamic arguments makes the call's
            // result dynamic; these settings are later keyed by SettingType, so duplicate setting
            // types there would throw.
            IEnumerable<ConfigurationSetting> circuitSettings = (IEnumerable<ConfigurationSetting>)DeviceSettingsService.GetDeviceSettings<EmbryxControllerSetting>(connection, circuitDatum.ControllerId, controllerType);
            // The stored name is parsed like any other setting and its requested value is used; an
            // empty result is replaced with the default name on the next lines.
            string circuitName = ConfigurationSetting.FromDbString(circuitDatum.CircuitId, controllerType, circuitDatum.CircuitName).RequestedValue.ToString();
            string defaultCircuitName = circuitDatum.DefaultCircuitName.ToString();
            circuitName = circuitName.IfIsEmptyUse(defaultCircuitName);

            // Builds the metadata lookup used to parse each circuit setting string, limited to
            // settings shown to the user and to those supported by this controller type; the key
            // comes from parsing each entry's SettingType, which is the enum's own ToString.
            var supportedValuesDictionary = SettingsHelper.GetSupportedValuesForDevice<EmbryxCircuitSetting>(controllerType)
                .Where(o => o.DisplayToUser())
                .Select(setting =>
                {
                    // The metadata supplies the category, display name, order, flags and the
                    // option list built for this controller type.
                    var meta = setting.EmbryxSettingMetadata();
 
                    return new ConfigurationSetting()
                    {
                        SettingCategory = meta.CategoryName,
                        SettingType = setting.ToString(),
                        SettingEnum = setting,
                        DisplayName = meta.GetDisplayName(setting),
                        DisplayOrder = meta.DisplayOrder,
                        Options = SettingsHelper.GetDeviceSettingOptions(controllerType, meta),
                        IsReadOnly = meta.IsReadOnly,
                        IsAdvanced = meta.IsAdvanced,
                    };

                })
                .ToDictionary(b => (Enum)Enum.Parse<EmbryxCircuitSetting>(b.SettingType));

            // Circuit type and controller type are separate columns, so a row can carry a valid
            // controller with an unsupported circuit type, which is rejected here.
            if (!Enum.TryParse<DeviceType>(circuitDatum.CircuitType, out deviceType))
            {
                throw new NotSupportedException($"{circuitDatum.CircuitType} is not a supported Device Type");
            }

            // Read once so every temperature field below is converted to the same unit.
            TemperatureUnitSetting temperatureUnit = _siteSettingsProvider.TemperatureUnitDisplay;

            // Measured readings go through UnitValue.FromDbString, while configurable limits go
            // through ConfigurationSetting.FromDbString with the metadata lookup; the
            // HeaterPercentage double.Parse uses the current culture and throws on non-numeric
            // text.
            circuitDetailView = new CircuitDetailView
            {
                CircuitId = circuitDatum.CircuitId,
                ExternalId = circuitDatum.ExternalId.ToString(),
                CommError = circuitDatum.CommError,
                ControllerType = controllerType,
                CircuitNumber = circuitDatum.CircuitNumber,
                CircuitName = circuitName,
                CircuitType = deviceType,
                ProcessTag = circuitDatum.ProcessTag,
                LockoutTagOut = ConfigurationSetting.FromDbString(query.CircuitId, controllerType, circuitDatum.LockoutTagOut, supportedValuesDictionary),
                HeaterPercentage = double.Parse(UnitValue.FromDbString(circuitDatum.HeaterPercentage).Value),
                CircuitStatus = ConfigurationSetting.FromDbString(query.CircuitId, controllerType, circuitDatum.CircuitStatus, supportedValuesDictionary),
                Temperature = UnitValue.FromDbString(circuitDatum.Temperature)
                                       .ConvertTemperatureValue(temperatureUnit),
                LowTemperatureAlarm = ConfigurationSetting.FromDbString(query.CircuitId, controllerType, circuitDatum.LowTemperatureAlarm, supportedValuesDictionary)
                                                               .ConvertTemperatureValue(temperatureUnit),
                MaintainTemperature = ConfigurationSetting.FromDbString(query.CircuitId, controllerType, circuitDatum.MaintainTemperature, supportedValuesDictionary)
                                                               .ConvertTemperatureValue(temperatureUnit),
                ControlBand = ConfigurationSetting.FromDbString(query.CircuitId, controllerType, circuitDatum.MaxTemperature, supportedValuesDictionary)
                                                       .ConvertTemperatureValue(temperatureUnit, true),
                HighTemperatureAlarm = ConfigurationSetting.FromDbString(query.CircuitId, controllerType, circuitDatum.HighTemperatureAlarm, supportedValuesDictionary)
                                                                .ConvertTemperatureValue(temperatureUnit),
                HighTemperatureTrip = ConfigurationSetting.FromDbString(query.CircuitId, controllerType, circuitDatum.HighTemperatureTrip, supportedValuesDictionary)
                                                               .ConvertTemperatureValue(temperatureUnit),
                Current = UnitValue.FromDbString(circuitDatum.Current),
                LowCurrentAlarm = ConfigurationSetting.FromDbString(query.CircuitId, controllerType, circuitDatum.LowCurrentAlarm, supportedValuesDictionary),
                HighCurrentAlarm = ConfigurationSetting.FromDbString(query.CircuitId, controllerType, circuitDatum.HighCurrentAlarm, supportedValuesDictionary),
                HighCurrentTrip = ConfigurationSetting.FromDbString(query.CircuitId, controllerType, circuitDatum.HighCurrentTrip, supportedValuesDictionary),
                GroundCurrent = UnitValue.FromDbString(circuitDatum.GroundCurrent),
                HighGroundCurrentAlarm = ConfigurationSetting.FromDbString(query.CircuitId, controllerType, circuitDatum.HighGroundCurrentAlarm, supportedValuesDictionary),
                HighGroundCurrentTrip = ConfigurationSetting.FromDbString(query.CircuitId, controllerType, circuitDatum.HighGroundCurrentTrip, supportedValuesDictionary),
                LimiterReading = UnitValue.FromDbString(circuitDatum.LimiterReading)
                                          .ConvertTemperatureValue(temperatureUnit),
                MaintainLimiter = ConfigurationSetting.FromDbString(query.CircuitId, controllerType, circuitDatum.LimiterSetpoint, supportedValuesDictionary)
                                                           .ConvertTemperatureValue(temperatureUnit),
                MaxLimiter = ConfigurationSetting.FromDbString(query.CircuitId, controllerType, circuitDatum.LimiterMaximum, supportedValuesDictionary)
                                                      .ConvertTemperatureValue(temperatureUnit),
                LimiterTrip = ConfigurationSetting.FromDbString(query.CircuitId, controllerType, circuitDatum.LimiterTrip, supportedValuesDictionary)
                                                       .ConvertTemperatureValue(temperatureUnit),
                Voltage = UnitValue.FromDbString(circuitDatum.Voltage),
                LowVoltageAlarm = ConfigurationSetting.FromDbString(query.CircuitId, controllerType, circuitDatum.LowVoltageAlarm, supportedValuesDictionary),
                HighVoltageAlarm = ConfigurationSetting.FromDbString(query.CircuitId, controllerType, circuitDatum.HighVoltageAlarm, supportedValuesDictionary),
                Resistance = UnitValue.FromDbString(circuitDatum.Resistance),
                NominalResistance = ConfigurationSetting.FromDbString(query.CircuitId, controllerType, circuitDatum.ResistanceNominal, supportedValuesDictionary),
                LowResistanceAlarm = ConfigurationSetting.FromDbString(query.CircuitId, controllerType, circuitDatum.LowResistanceAlarm, supportedValuesDictionary),
                HighResistanceAlarm = ConfigurationSetting.FromDbString(query.CircuitId, controllerType, circuitDatum.HighResistanceAlarm, supportedValuesDictionary),
                Power = UnitValue.FromDbString(circuitDatum.Power),
                MaintainPower = ConfigurationSetting.FromDbString(query.CircuitId, controllerType, circuitDatum.PowerMaximum, supportedValuesDictionary),
                ShowInList = ConfigurationSetting.FromDbString(query.CircuitId, controllerType, circuitDatum.SerialNumber, supportedValuesDictionary).Value != noAlarmEvents
            };

            // Runs after the view is fully built so the controller settings are applied to the
            // populated fields; ToDictionary throws ArgumentException if two settings share a
            // SettingType.
            CircuitSettingTransformer.TransformCircuitSettings(circuitDetailView, controllerType, circuitSettings.ToDictionary(o => o.SettingType));

            // Reads the second result set only after the circuit row has been taken from the
            // first, as the grid reader requires.
            circuitDetailView.Alarms = CircuitAlarmHelper.GetCircuitAlarmDictionary(results.Read<CircuitAlarmHelper.AlarmDto>());

            return circuitDetailView;
        }
    }
}
