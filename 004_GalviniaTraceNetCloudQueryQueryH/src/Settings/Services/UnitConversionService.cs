/*
 * Rewrites, in place, the units and temperature values of configuration settings or circuit
 * readings so they show in the site's chosen temperature unit. Both paths first ask the
 * controller-id query handler for the id belonging to the device. When that id is empty or the
 * site temperature display is None, units are only normalized to their display strings and values
 * stay untouched. Otherwise each entry whose non-blank unit shares the target's unit type, but is
 * not already the target, has its value converted and rounded to one decimal. The settings path
 * then also blanks units reading "none".
 */
using ServiceStack;
using Galvinia.TraceNetCloud.Core.Constants;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;
using Galvinia.TraceNetCloud.Dalrevik.Helper;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Controllers.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Readings.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Views;
using Galvinia.TraceNetCloud.Query.Services;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Services;

public class UnitConversionService(
   IQueryHandler<GetControllerIdByCircuitIdQuery, Guid> getControllerIdQueryHandler,
   IQueryHandler<GetDeviceSettingsQuery, IEnumerable<DeviceSettingView>> getDeviceSettingsQueryHandler,
   ISiteSettingsProvider siteSettingsProvider)
   : IUnitConversionService
{
   private readonly IQueryHandler<GetControllerIdByCircuitIdQuery, Guid> _getControllerIdQueryHandler = getControllerIdQueryHandler;
   private readonly IQueryHandler<GetDeviceSettingsQuery, IEnumerable<DeviceSettingView>> _getDeviceSettingsQueryHandler = getDeviceSettingsQueryHandler;
   private readonly ISiteSettingsProvider _siteSettingsProvider = siteSettingsProvider;

   public void PerformConversion(List<ConfigurationSetting> settings, Guid deviceId)
   {
      // Order matters: RemoveNoneUnits sees the units after conversion has rewritten them to
      // display strings.
      DoTemperatureConversion(settings, deviceId);
      RemoveNoneUnits(settings);
   }

   private void RemoveNoneUnits(List<ConfigurationSetting> settings)
   {
      // ToList snapshots the matches first; the check ignores case, so "None" and "NONE" are both
      // cleared.
      foreach (ConfigurationSetting setting in settings.Where(s => s.Unit.ToLower().Equals("none")).ToList())
      {
         setting.Unit = "";
      }
   }

   private void DoTemperatureConversion(IEnumerable<ConfigurationSetting> settings, Guid deviceId)
   {
      // deviceId is sent as the circuit id of the lookup, and the handler is called on every
      // conversion.
      Guid islandId = _getControllerIdQueryHandler.Handle(new GetControllerIdByCircuitIdQuery(deviceId));

      if (islandId.IsEmpty())
      {
         foreach (ConfigurationSetting setting in settings)
         {
            // Blank units become empty; any other unit is looked up via ToEmbryxUnit in
            // UnitsStringToValue and written back as its display string, leaving values as they
            // are.
            setting.Unit = string.IsNullOrWhiteSpace(setting.Unit) ? "" : ((Dalrevik.Enumerations.Unit)Units.UnitsStringToValue[setting.Unit.ToEmbryxUnit()]).DisplayString();
         }

         return;
      }

      // get unit settings to convert to
      TemperatureUnitSetting temperatureUnitSetting = _siteSettingsProvider.TemperatureUnitDisplay;

      if (temperatureUnitSetting == TemperatureUnitSetting.None)
      {
         foreach (ConfigurationSetting setting in settings)
         {
            setting.Unit = string.IsNullOrWhiteSpace(setting.Unit) ? "" : ((Dalrevik.Enumerations.Unit)Units.UnitsStringToValue[setting.Unit.ToEmbryxUnit()]).DisplayString();
         }

         return;
      }

      // The target is looked up by the enum name itself, without the ToEmbryxUnit mapping used for
      // each setting's own unit.
      Dalrevik.Enumerations.Unit replaceUnit = (Dalrevik.Enumerations.Unit)Units.UnitsStringToValue[temperatureUnitSetting.ToString()];

      // Settings with blank units are skipped entirely and keep their Unit text unchanged.
      foreach (ConfigurationSetting setting in settings.Where(o => !string.IsNullOrWhiteSpace(o.Unit)))
      {
         Dalrevik.Enumerations.Unit unit = (Dalrevik.Enumerations.Unit)Units.UnitsStringToValue[setting.Unit.ToEmbryxUnit()];

         // No conversion when the target is None, the unit already matches, or the unit belongs to
         // another unit type; only the display string is written.
         if (replaceUnit == Dalrevik.Enumerations.Unit.None || unit == replaceUnit || unit.UnitType() != replaceUnit.UnitType())
         {
            setting.Unit = unit.DisplayString();
            continue;
         }

         // isDelta is true only for SetPointDeadBandTemperature, matched case-insensitively, and
         // is passed to UnitConverter.Convert for both values.
         bool isDelta = Enum.TryParse<EmbryxCircuitSetting>(setting.SettingType, true, out var parsedValue) && parsedValue == EmbryxCircuitSetting.SetPointDeadBandTemperature;

         // Blank values stay blank; others are converted and formatted with one decimal.
         if(!string.IsNullOrWhiteSpace(setting.Value))
            setting.Value = UnitConverter.Convert(setting.Value.ToDouble(), unit, replaceUnit, isDelta).ToString("F1");

         // RequestedValue is converted too, so both values end up in one unit and IsPendingUpdate
         // compares like with like.
         if(!string.IsNullOrWhiteSpace(setting.RequestedValue))
            setting.RequestedValue = UnitConverter.Convert(setting.RequestedValue.ToDouble(), unit, replaceUnit, isDelta).ToString("F1");

         // Unit is switched last, after both values were converted from the old unit.
         setting.Unit = replaceUnit.DisplayString();
      }
   }

   public void PerformConversion(List<CircuitReadingObject> readings, Guid deviceId)
   {
      // Readings get temperature conversion only; units reading "none" are not cleared on this
      // path.
      DoTemperatureConversion(readings, deviceId);
   }

   private void DoTemperatureConversion(IEnumerable<CircuitReadingObject> readings, Guid deviceId)
   {
      // Same controller lookup and the same two normalization fallbacks as the settings path.
      Guid islandId = _getControllerIdQueryHandler.Handle(new GetControllerIdByCircuitIdQuery(deviceId));

      if (islandId.IsEmpty())
      {
         foreach (CircuitReadingObject setting in readings)
         {
            setting.Unit = string.IsNullOrWhiteSpace(setting.Unit) ? "" : ((Dalrevik.Enumerations.Unit)Units.UnitsStringToValue[setting.Unit.ToEmbryxUnit()]).DisplayString();
         }

         return;
      }

      // get unit settings to convert to
      TemperatureUnitSetting temperatureUnitSetting = _siteSettingsProvider.TemperatureUnitDisplay;

      if (temperatureUnitSetting == TemperatureUnitSetting.None)
      {
         foreach (CircuitReadingObject setting in readings)
         {
            setting.Unit = string.IsNullOrWhiteSpace(setting.Unit) ? "" : ((Dalrevik.Enumerations.Unit)Units.UnitsStringToValue[setting.Unit.ToEmbryxUnit()]).DisplayString();
         }

         return;
      }

      Dalrevik.Enumerations.Unit replaceUnit = (Dalrevik.Enumerations.Unit)Units.UnitsStringToValue[temperatureUnitSetting.ToString()];

      foreach (CircuitReadingObject setting in readings.Where(o => !string.IsNullOrWhiteSpace(o.Unit)))
      {
         Dalrevik.Enumerations.Unit unit = (Dalrevik.Enumerations.Unit)Units.UnitsStringToValue[setting.Unit.ToEmbryxUnit()];
         // Same skip rule as for settings, except that there is no separate test for a None
         // target.
         if (unit == replaceUnit || unit.UnitType() != replaceUnit.UnitType())
         {
            setting.Unit = unit.DisplayString();
            continue;
         }

         // Every reading is converted as an absolute value (isDelta false); only the unit test
         // above decides which readings change.
         setting.Value = UnitConverter.Convert(setting.Value.ToDouble(), unit, replaceUnit, false).ToString("F1");
         setting.Unit = replaceUnit.DisplayString();
      }
   }
}
