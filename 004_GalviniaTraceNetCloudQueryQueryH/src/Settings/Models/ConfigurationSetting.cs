/*
 * Models one device setting built from a pipe-delimited database row, holding current and
 * requested values, unit, display metadata, options and read-only state. FromDbString resolves the
 * row's setting name through ParseSetting to a member of one of several setting enums. It copies
 * category, display and flag data from that member's metadata attribute and adjusts numeric values
 * on the way. MetaSettings repeats that lookup from SettingType and the private DeviceType
 * whenever IsReadOnly has to derive its answer. Copy clones most properties, CompareTo gives a
 * sort order, and ConvertTemperatureValue rewrites Value and Unit in place.
 */
using Newtonsoft.Json;
using ServiceStack;
using Galvinia.TraceNetCloud.Core.Constants;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.Dalrevik.Attributes;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;
using Galvinia.TraceNetCloud.Dalrevik.Helper;
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models;

public class ConfigurationSetting : IComparable<ConfigurationSetting>
{
   /// <summary>
   /// When set, replaces SettingType as the base text of DisplayType; the Index suffix is still
   /// appended.
   /// </summary>
   private string? _displayType;
   private bool _isReadOnly = false;

   public Guid DeviceId { get; init; }
   public Guid RtdId { get; init; }
   public Guid NodeId { get; init; }

   public ConfigurationSetting()
   {
   }

   public string SettingCategory { get; set; } = "Other";
   public string SettingType { get; set; } = string.Empty;
   [JsonIgnore]
   public Enum? SettingEnum { get; set; }

   public string DisplayName { get; set; } = string.Empty;
   public int DisplayOrder { get; set; } = 1;

   public string DisplayType
   {
      // Example: SettingType "Mode" with Index 2 gives "Mode : 2"; with Index 0 the null suffix
      // adds nothing, giving "Mode".
      get { return (_displayType ?? SettingType) + (Index > 0 ? " : " + Index : null); }
      set { _displayType = value; }
   }

   public string Description { get; init; } = string.Empty;

   public string Unit { get; set; } = string.Empty;

   public string Value { get; set; } = string.Empty;

   public bool IsRemoteSetting => SettingEnum.IsEmbryxSetting();
   public byte Index { get; set; }

   public string RequestedValue { get; set; } = string.Empty;

   public DateTimeOffset? RequestedDate { get; set; }
   
   public DateTimeOffset OccurredAt { get; set; }

   public IEnumerable<SettingOption> Options { get; set; } = Array.Empty<SettingOption>();

   public bool IsReadOnly
   {
      get
      {
         // With no explicit flag, read-only is derived. Because && binds before ||, it is true
         // when the metadata value type is an enum and there are no options to choose from, or
         // when this is DirectVoltage on an instrumentation controller; an explicit true always
         // wins.
         if (!_isReadOnly)
            return IsEnum && (Options ?? Array.Empty<SettingOption>()).Any() == false || (SettingType == EmbryxCircuitSetting.DirectVoltage.ToString() && DeviceType == DeviceType.InstrumentationController);

         return true;
      }
      set
      {
         _isReadOnly = value;
      }
   }

   public bool IsAdvanced { get; set; } = false;

   public string PlaceholderText { get; set; } = string.Empty;

   public bool Remove { get; init; } = false;

   public bool Required { get; init; } = false;

   public string? RegExValidation { get; init; } = null;

   /// <summary>
   /// Compared case-insensitively under the current culture, so "ON" against "on" is not pending,
   /// while an empty RequestedValue against Value "5" is.
   /// </summary>
   public bool IsPendingUpdate => !string.Equals(RequestedValue, Value, StringComparison.CurrentCultureIgnoreCase);

   /// <summary>
   /// Set only by FromDbString and Copy and None otherwise; MetaSettings and the DirectVoltage rule
   /// in IsReadOnly both depend on it.
   /// </summary>
   private DeviceType DeviceType { get; set; } = DeviceType.None;

   private EmbryxSettingMetadataAttribute? MetaSettings
   {
      get
      {
         // Re-parses SettingType on every read; null when the name matches no setting enum, which
         // makes IsEnum false.
         Enum? setting = ParseSetting(DeviceType, SettingType);
         if (setting == null)
         {
            return null;
         }

         return setting.GetAttributeOfType<EmbryxSettingMetadataAttribute>();
      }
   }

   private bool IsEnum => MetaSettings?.ValueType?.IsEnum == true;

   /// <summary>
   /// Row fields are name, value, requested value, unit and requested date, in that order, and
   /// blank input throws ArgumentException. Once the setting is accepted all five fields are
   /// indexed, so a shorter row throws IndexOutOfRangeException. A rejected setting still yields an
   /// instance, never null, carrying only DeviceId, DeviceType and defaults.
   /// </summary>
   public static ConfigurationSetting? FromDbString(Guid deviceId, DeviceType deviceType, string dbString, Dictionary<Enum, ConfigurationSetting>? supportedSettings = null)
   {
      ConfigurationSetting configurationSetting = new() { DeviceId = deviceId };

      if (string.IsNullOrWhiteSpace(dbString))
      {
         throw new ArgumentException("Value cannot be null or whitespace.", nameof(dbString));
      }

      // Set before the filter below so that a rejected instance still knows its device type.
      configurationSetting.DeviceType = deviceType;
      string[] values = dbString.Split('|');
      Enum? setting = ParseSetting(deviceType, values[0]);
      EmbryxSettingMetadataAttribute? filterSetting = setting?.GetAttributeOfType<EmbryxSettingMetadataAttribute>();

      // Accepted only when the name resolves, the metadata allows reading, and either no
      // supportedSettings filter is given or the filter contains this member.
      if (setting != null && filterSetting?.CanRead == true &&
           (supportedSettings == null || (supportedSettings is not null && supportedSettings.ContainsKey(setting))))
      {
         configurationSetting.SettingCategory = filterSetting.CategoryName;
         configurationSetting.SettingType = values[0];
         configurationSetting.SettingEnum = setting;
         configurationSetting.DisplayName = filterSetting.GetDisplayName(setting);
         configurationSetting.DisplayOrder = filterSetting.DisplayOrder;
         // Value and RequestedValue get the same read adjustment, so they stay comparable for
         // IsPendingUpdate.
         configurationSetting.Value = GetAdjustedValue(values[1], filterSetting);
         configurationSetting.Unit = values[3].ToDisplayUnit();
         configurationSetting.RequestedValue = GetAdjustedValue(values[2], filterSetting);

         // An unparseable or empty date leaves RequestedDate null.
         if (DateTimeOffset.TryParse(values[4], out DateTimeOffset requestedDate))
         {
            configurationSetting.RequestedDate = requestedDate;
         }

         configurationSetting.Options = SettingsHelper.GetDeviceSettingOptions(deviceType, filterSetting);

         // Only fixes the explicit flag; when the metadata says false, the getter can still derive
         // true.
         configurationSetting.IsReadOnly = filterSetting.IsReadOnly;
         configurationSetting.IsAdvanced = filterSetting.IsAdvanced;
      }

      return configurationSetting;
   }

   /// <summary>
   /// Only numeric value types whose text parses as decimal are changed. Example: "20.5" with
   /// ReadAdjustment -0.5 and DecimalPrecision 1 gives "20.0"; text such as "Auto" is returned
   /// unchanged.
   /// </summary>
   private static string GetAdjustedValue(string valueString, EmbryxSettingMetadataAttribute metaSettings)
   {
      if (metaSettings.ValueType?.IsNumericType() == true && decimal.TryParse(valueString, out decimal tempValue))
      {
         return (tempValue + metaSettings.ReadAdjustment).ToString($"F{metaSettings.DecimalPrecision}");
      }

      return valueString;
   }

   /// <summary>
   /// The first enum that parses wins, so a name present in several enums resolves to the earliest
   /// one tried, and the network device enum is skipped for instrumentation controllers.
   /// Enum.TryParse here is case-sensitive and also accepts numeric text, so "3" always resolves to
   /// the first enum tried.
   /// </summary>
   private static Enum? ParseSetting(DeviceType deviceType, string settingType)
   {
      if (deviceType != DeviceType.InstrumentationController && Enum.TryParse(settingType, out EmbryxNetworkDeviceSetting networkdeviceSetting))
         return networkdeviceSetting;

      if (Enum.TryParse(settingType, out EmbryxControllerSetting controllerSetting))
         return controllerSetting;

      if (Enum.TryParse(settingType, out EmbryxCircuitSetting circuitSetting))
         return circuitSetting;

      if (Enum.TryParse(settingType, out EmbryxSensorSetting sensorSetting))
         return sensorSetting;

      if (Enum.TryParse(settingType, out EmbryxPanelSetting panelSetting))
         return panelSetting;

      return null;
   }

   /// <summary>
   /// Index, NodeId, RtdId and Remove keep their defaults in the copy, and Options is the same
   /// reference. DisplayType and IsReadOnly are copied as their getter results, so the copy stores
   /// the index suffix and any derived read-only state as fixed values.
   /// </summary>
   public static ConfigurationSetting? Copy(ConfigurationSetting setting)
   {
      return new ConfigurationSetting()
      {
         DeviceId = setting.DeviceId,
         SettingCategory = setting.SettingCategory,
         SettingType = setting.SettingType,
         SettingEnum = setting.SettingEnum,
         DisplayName = setting.DisplayName,
         DisplayOrder = setting.DisplayOrder,
         Description = setting.Description,
         DisplayType = setting.DisplayType,
         Unit = setting.Unit,
         Value = setting.Value,
         RequestedValue = setting.RequestedValue,
         RequestedDate = setting.RequestedDate,
         Options = setting.Options,
         IsReadOnly = setting.IsReadOnly,
         IsAdvanced = setting.IsAdvanced,
         Required = setting.Required,
         PlaceholderText = setting.PlaceholderText,
         RegExValidation = setting.RegExValidation,
         DeviceType = setting.DeviceType
      };
   }

   /// <summary>
   /// Orders by DeviceId, then setting enum, unit, value and Index; a null other sorts before this,
   /// and a null SettingEnum sorts before a non-null one under the default comparer. Equal keys
   /// give 0 even when names or requested values differ.
   /// </summary>
   public int CompareTo(ConfigurationSetting? other)
   {
      if (ReferenceEquals(this, other))
         return 0;
      if (other is null)
         return 1;

      int deviceIdComparison = Comparer<Guid>.Default.Compare(DeviceId, other.DeviceId);
      if (deviceIdComparison != 0)
         return deviceIdComparison;

      // Enums of different types are ordered by type name, since Enum.CompareTo throws for them.
      int settingEnumComparison = SettingEnum != null && other.SettingEnum != null && SettingEnum.GetType() != other.SettingEnum.GetType()
         ? string.Compare(SettingEnum.GetType().FullName, other.SettingEnum.GetType().FullName, StringComparison.Ordinal)
         : Comparer<Enum?>.Default.Compare(SettingEnum, other.SettingEnum);
      if (settingEnumComparison != 0)
         return settingEnumComparison;

      // Unit and Value compare ordinally as text, so Value "10" sorts before "9".
      int unitComparison = string.Compare(Unit, other.Unit, StringComparison.Ordinal);
      if (unitComparison != 0)
         return unitComparison;

      int valueComparison = string.Compare(Value, other.Value, StringComparison.Ordinal);
      if (valueComparison != 0)
         return valueComparison;

      int indexComparison = Index.CompareTo(other.Index);
      if (indexComparison != 0)
         return indexComparison;

      return 0;
   }

   /// <summary>
   /// Converts only when a target unit is chosen, the setting's unit is a temperature unit and
   /// Value parses as a double; the result is rounded to one decimal. RequestedValue is left
   /// untouched, and returning this lets calls chain.
   /// </summary>
   public ConfigurationSetting ConvertTemperatureValue(TemperatureUnitSetting controllerTemperatureDisplaySetting, bool isDelta = false)
   {
      Unit settingUnit = (Unit)Units.UnitsStringToValue[Unit.ToEmbryxUnit()];

      if (controllerTemperatureDisplaySetting != TemperatureUnitSetting.None &&
           settingUnit.UnitType() == UnitType.Temperature &&
           double.TryParse(Value, out double tempValue))
      {
         Unit convertUnit = (Unit)Units.UnitsStringToValue[controllerTemperatureDisplaySetting.ToString().ToEmbryxUnit()];

         Value = UnitConverter.Convert(tempValue, settingUnit, convertUnit, isDelta).ToString("F1");
         Unit = convertUnit.DisplayString();
      }

      return this;
   }
}
