/*
 * Holds the display state of one circuit: its identity, live readings as UnitValue, configuration
 * settings for alarm and trip limits, and a two-level map of alarms. Most setting slots start as a
 * ConfigurationSetting already tagged with its EmbryxCircuitSetting, so a view built with defaults
 * still knows which setting each slot stands for. LoadDataFrom refreshes an existing instance in
 * place from another view and leaves its panel, focus-mode and Loaded state alone. CompareTo walks
 * most of the copied fields in a fixed order and then the alarm maps, returning 0 only when
 * nothing it checks differs. CircuitNumberDisplay, IsDisabled and MaxTemperature are recomputed
 * from the stored fields on every read.
 */
using System.Collections.Concurrent;
using ServiceStack;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Alarms.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Views;

public class CircuitDetailView: IComparable<CircuitDetailView>
{
    /// <summary>
    /// Neither PanelId nor PanelName is copied by LoadDataFrom or compared in CompareTo, so both
    /// keep whatever the owner set.
    /// </summary>
    public Guid PanelId { get; set; } = Guid.Empty;
    public string? PanelName { get; set; }
    public Guid CircuitId { get; set; }
    /// <summary>
    /// ExternalId, CircuitName and ProcessTag have no initializer and stay null until set; the
    /// ordinal string.Compare calls in CompareTo order null before any string and treat two nulls
    /// as equal.
    /// </summary>
    public string ExternalId { get; set; }
    public string CircuitName { get; set; }
    public DeviceType CircuitType { get; set; }
    public int CircuitNumber { get; set; }
    /// <summary>
    /// Not copied by LoadDataFrom, so the toggled state survives a refresh from another view.
    /// </summary>
    public bool FocusModeActive { get; set; }
    public string CircuitNumberDisplay
    {
        get
        {
            // Numbers up to 255 show in decimal, e.g. 42 gives "42"; negative numbers also take
            // this branch.
            if (CircuitNumber <= 255)
                return CircuitNumber.ToString();
            
            // Larger numbers show as upper-case hex, padded to six digits while they fit in
            // 0xFFFFFF (16777215), e.g. 300 gives "00012C", and to eight digits beyond that, e.g.
            // 16777216 gives "01000000".
            return CircuitNumber <= 16777215 ? CircuitNumber.ToString("X6") : CircuitNumber.ToString("X8");
        }
    }
    public string ProcessTag { get; set; }
    public DeviceType ControllerType { get; set; }
    /// <summary>
    /// The only setting slot that starts as null; CompareTo's default comparer orders a null
    /// lockout before any set one.
    /// </summary>
    public ConfigurationSetting? LockoutTagOut { get; set; } = null;
    public bool CommError { get; set; } = false;
    public double HeaterPercentage { get; set; } = 0;
    /// <summary>
    /// Each reading starts as its own new UnitValue per instance rather than null.
    /// </summary>
    public UnitValue Temperature { get; set; } = new();
    public UnitValue Current { get; set; } = new();
    public UnitValue GroundCurrent { get; set; } = new();
    public UnitValue LimiterReading { get; set; } = new();
    public UnitValue Voltage { get; set; } = new();
    public UnitValue Resistance { get; set; } = new();
    public UnitValue Power { get; set; } = new();
    /// <summary>
    /// A fresh view reports status Invalid, which does not begin with "Disabled", so IsDisabled is
    /// false until a real status is loaded.
    /// </summary>
    public ConfigurationSetting CircuitStatus { get; set; } = new() { SettingEnum = EmbryxCircuitSetting.PowerState, Value = CircuitPowerStateSetting.Invalid.ToString() };
    /// <summary>
    /// Returns true only when the status text begins with "Disabled"; a null status or a null Value
    /// gives false.
    /// </summary>
    public bool IsDisabled => CircuitStatus?.Value?.StartsWith("Disabled") == true;
    public bool IsNotDisabled => !IsDisabled;
    /// <summary>
    /// Copied by LoadDataFrom but never compared in CompareTo.
    /// </summary>
    public bool ShowInList { get; set; } = true;
    /// <summary>
    /// Each limit slot is pre-tagged with the EmbryxCircuitSetting it represents while its Value is
    /// left unset.
    /// </summary>
    public ConfigurationSetting LowTemperatureAlarm { get; set; } = new() { SettingEnum = EmbryxCircuitSetting.TemperatureLowAlarm };
    public ConfigurationSetting? HighTemperatureAlarm { get; set; } = new() { SettingEnum = EmbryxCircuitSetting.TemperatureHighAlarm };
    public ConfigurationSetting? HighTemperatureTrip { get; set; } = new() { SettingEnum = EmbryxCircuitSetting.TemperatureHighTrip };
    public ConfigurationSetting LowCurrentAlarm { get; set; } = new() { SettingEnum = EmbryxCircuitSetting.CurrentLowAlarm };
    public ConfigurationSetting? HighCurrentAlarm { get; set; } = new() { SettingEnum = EmbryxCircuitSetting.CurrentHighAlarm };
    public ConfigurationSetting? HighCurrentTrip { get; set; } = new() { SettingEnum = EmbryxCircuitSetting.CurrentHighTrip };
    public ConfigurationSetting? HighGroundCurrentAlarm { get; set; } = new() { SettingEnum = EmbryxCircuitSetting.GroundCurrentHighAlarm };
    public ConfigurationSetting? HighGroundCurrentTrip { get; set; } = new() { SettingEnum = EmbryxCircuitSetting.GroundCurrentHighTrip };
    public ConfigurationSetting? MaintainTemperature { get; set; } = new() { SettingEnum = EmbryxCircuitSetting.TemperatureMaintain };
    /// <summary>
    /// Recomputed on every read and returned as a new ConfigurationSetting whose SettingEnum is not
    /// set here; it is neither stored, copied nor compared, so it always follows
    /// MaintainTemperature and ControlBand.
    /// </summary>
    public ConfigurationSetting? MaxTemperature
    {
        get
        {
            // A null setting or a null or empty Value counts as 0; otherwise the text is parsed
            // with ToFloat. E.g. maintain "60" and control band "5" give the Value "65.0";
            // maintain "60" with an empty band gives "60.0".
            var val = (MaintainTemperature?.Value.IsNullOrEmpty() != false ? 0 : MaintainTemperature.Value.ToFloat()) +
                         (ControlBand?.Value.IsNullOrEmpty() != false ? 0 : ControlBand.Value.ToFloat());
            var result = new ConfigurationSetting
            {
                Value = val.ToString("F1")
            };
            
            return result;
        }
    }
    /// <summary>
    /// Tagged TemperatureMaximum; its Value is the amount MaxTemperature adds on top of the
    /// maintain temperature.
    /// </summary>
    public ConfigurationSetting? ControlBand { get; set; } = new() { SettingEnum = EmbryxCircuitSetting.TemperatureMaximum };
    public ConfigurationSetting? MaintainLimiter { get; set; } = new() { SettingEnum = EmbryxCircuitSetting.TemperatureLimiter };
    public ConfigurationSetting? MaxLimiter { get; set; } = new() { SettingEnum = EmbryxCircuitSetting.TemperatureLimiterMaximum };
    public ConfigurationSetting? LimiterTrip { get; set; } = new() { SettingEnum = EmbryxCircuitSetting.TemperatureLimiterTrip };
    public ConfigurationSetting LowVoltageAlarm { get; set; } = new() { SettingEnum = EmbryxCircuitSetting.VoltageLowAlarm };
    public ConfigurationSetting? HighVoltageAlarm { get; set; } = new() { SettingEnum = EmbryxCircuitSetting.VoltageHighAlarm };
    public ConfigurationSetting? NominalResistance { get; set; } = new() { SettingEnum = EmbryxCircuitSetting.ResistanceNominal };
    public ConfigurationSetting LowResistanceAlarm { get; set; } = new() { SettingEnum = EmbryxCircuitSetting.ResistanceLowAlarm };
    public ConfigurationSetting? HighResistanceAlarm { get; set; } = new() { SettingEnum = EmbryxCircuitSetting.ResistanceHighAlarm };
    public ConfigurationSetting? MaintainPower { get; set; } = new() { SettingEnum = EmbryxCircuitSetting.PowerMaximum };
    public bool Loaded { get; set; } = false;
    /// <summary>
    /// One instance built with all the defaults above, shared by every reference to
    /// CircuitDetailView.Empty.
    /// </summary>
    public static readonly CircuitDetailView Empty = new();
    /// <summary>
    /// Two levels: a string key leads to a byte-keyed map of Alarm values; CompareTo needs both
    /// levels to hold the same keys before it compares the Alarm values.
    /// </summary>
    public ConcurrentDictionary<string, ConcurrentDictionary<byte, Alarm>> Alarms { get; set; } = new();

    /// <summary>
    /// Flips the flag; calling it twice restores the original value.
    /// </summary>
    public void ToggleFocusMode()
    {
        FocusModeActive = !FocusModeActive;
    }
    
    /// <summary>
    /// Copies the circuit data, readings, settings and alarms of the other view into this instance.
    /// </summary>
    /// <param name="other">The view to copy from.</param>
    public void LoadDataFrom(CircuitDetailView other)
    {
        // Reference-typed members such as the ConfigurationSetting slots end up pointing at the
        // same objects as other, so later changes made through either view are seen by both.
        CircuitId           = other.CircuitId;
        ExternalId          = other.ExternalId;
        CircuitName         = other.CircuitName;
        CircuitType         = other.CircuitType;
        CircuitNumber       = other.CircuitNumber;
        ProcessTag          = other.ProcessTag;
        ControllerType      = other.ControllerType;
        LockoutTagOut       = other.LockoutTagOut;
        CommError           = other.CommError;
        HeaterPercentage    = other.HeaterPercentage;
        Temperature         = other.Temperature;
        Current             = other.Current;
        GroundCurrent       = other.GroundCurrent;
        LimiterReading      = other.LimiterReading;
        Voltage             = other.Voltage;
        Resistance          = other.Resistance;
        Power               = other.Power;
        CircuitStatus       = other.CircuitStatus;
        LowTemperatureAlarm = other.LowTemperatureAlarm;
        MaintainTemperature = other.MaintainTemperature;
        ControlBand         = other.ControlBand;
        HighTemperatureAlarm= other.HighTemperatureAlarm;
        HighTemperatureTrip = other.HighTemperatureTrip;
        LowCurrentAlarm     = other.LowCurrentAlarm;
        HighCurrentAlarm    = other.HighCurrentAlarm;
        HighCurrentTrip     = other.HighCurrentTrip;
        HighGroundCurrentAlarm = other.HighGroundCurrentAlarm;
        HighGroundCurrentTrip  = other.HighGroundCurrentTrip;
        MaintainLimiter     = other.MaintainLimiter;
        MaxLimiter          = other.MaxLimiter;
        LimiterTrip         = other.LimiterTrip;
        LowVoltageAlarm     = other.LowVoltageAlarm;
        HighVoltageAlarm    = other.HighVoltageAlarm;
        NominalResistance   = other.NominalResistance;
        LowResistanceAlarm  = other.LowResistanceAlarm;
        HighResistanceAlarm = other.HighResistanceAlarm;
        MaintainPower       = other.MaintainPower;
        // Afterwards both views hold the same ConcurrentDictionary object, not a copy, so alarms
        // added or removed through one appear in the other.
        Alarms              = other.Alarms;
        ShowInList          = other.ShowInList;
    }

    #region IComparable<CircuitDetailView> Members

    /// <summary>
    /// Returns the first non-zero result in a fixed order: identity fields, controller type and
    /// lockout, comm error and heater percentage, the seven readings, status, every limit setting,
    /// then the alarm maps.
    /// </summary>
    public int CompareTo(CircuitDetailView? other)
    {
        // Same instance short-circuits to equal without walking any field.
        if (ReferenceEquals(this, other))
            return 0;

        // A non-null view sorts after null, matching the IComparable convention.
        if (other is null)
            return 1;
        
        // Compare guids first because they're quick -- we're done here if the circuits are different circuits
        var circuitIdResult = CircuitId.CompareTo(other.CircuitId);
        if (circuitIdResult != 0)
            return circuitIdResult;
        
        // Compare the ExternalId next
        var externalIdResult = string.Compare(ExternalId, other.ExternalId, StringComparison.Ordinal);
        if (externalIdResult != 0)
            return externalIdResult;

        // Ordinal comparison is case-sensitive, so "Pump" and "pump" are different names.
        var nameResult = string.Compare(CircuitName, other.CircuitName, StringComparison.Ordinal);
        if (nameResult != 0)
            return nameResult;
        
        // Enum values compare by their underlying numeric value.
        var circuitTypeResult = CircuitType.CompareTo(other.CircuitType);
        if (circuitTypeResult != 0)
            return circuitTypeResult;
        
        var circuitNumberResult = CircuitNumber.CompareTo(other.CircuitNumber);
        if (circuitNumberResult != 0)
            return circuitNumberResult;
        
        var processTagResult = string.Compare(ProcessTag, other.ProcessTag, StringComparison.Ordinal);
        if (processTagResult != 0)
            return processTagResult;

        var controllerTypeResult = ControllerType.CompareTo(other.ControllerType);
        if (controllerTypeResult != 0)
            return controllerTypeResult;

        // Comparer<T>.Default orders null before non-null and otherwise calls the setting type's
        // own comparison, so ConfigurationSetting must be comparable for this and every later
        // setting check to work.
        var lockoutResult = Comparer<ConfigurationSetting?>.Default.Compare(LockoutTagOut, other.LockoutTagOut);
        if (lockoutResult != 0)
            return lockoutResult;
        
        // false sorts before true.
        var commErrorResult = CommError.CompareTo(other.CommError);
        if (commErrorResult != 0)
            return commErrorResult;
        
        // double.CompareTo treats NaN as equal to NaN and smaller than every other value, so two
        // NaN percentages do not end the comparison here.
        var heaterPercentageResult = HeaterPercentage.CompareTo(other.HeaterPercentage);
        if (heaterPercentageResult != 0)
            return heaterPercentageResult;
        
        // Readings are compared in the order temperature, current, ground current, limiter,
        // voltage, resistance, power.
        var temperatureResult = Comparer<UnitValue>.Default.Compare(Temperature, other.Temperature);
        if (temperatureResult != 0)
            return temperatureResult;
        
        var currentResult = Comparer<UnitValue>.Default.Compare(Current, other.Current);
        if (currentResult != 0)
            return currentResult;
        
        var groundCurrentResult = Comparer<UnitValue>.Default.Compare(GroundCurrent, other.GroundCurrent);
        if (groundCurrentResult != 0)
            return groundCurrentResult;
        
        var limiterReadingResult = Comparer<UnitValue>.Default.Compare(LimiterReading, other.LimiterReading);
        if (limiterReadingResult != 0)
            return limiterReadingResult;
        
        var voltageResult = Comparer<UnitValue>.Default.Compare(Voltage, other.Voltage);
        if (voltageResult != 0)
            return voltageResult;
        
        var resistanceResult = Comparer<UnitValue>.Default.Compare(Resistance, other.Resistance);
        if (resistanceResult != 0)
            return resistanceResult;
        
        var powerResult = Comparer<UnitValue>.Default.Compare(Power, other.Power);
        if (powerResult != 0)
            return powerResult;
        
        // Status comes after all readings, so two views with different readings never get this
        // far.
        var statusResult = Comparer<ConfigurationSetting?>.Default.Compare(CircuitStatus, other.CircuitStatus);
        if (statusResult != 0)
            return statusResult;
        
        var lowTempAlarmResult = Comparer<ConfigurationSetting?>.Default.Compare(LowTemperatureAlarm, other.LowTemperatureAlarm);
        if (lowTempAlarmResult != 0)
            return lowTempAlarmResult;
        
        // MaintainTemperature and ControlBand are checked here, between the low and high
        // temperature alarms; MaxTemperature is skipped since it derives from them.
        var maintainTempResult = Comparer<ConfigurationSetting?>.Default.Compare(MaintainTemperature, other.MaintainTemperature);
        if (maintainTempResult != 0)
            return maintainTempResult;
        
        var controlBandResult = Comparer<ConfigurationSetting?>.Default.Compare(ControlBand, other.ControlBand);
        if (controlBandResult != 0)
            return controlBandResult;
        
        var highTempAlarmResult = Comparer<ConfigurationSetting?>.Default.Compare(HighTemperatureAlarm, other.HighTemperatureAlarm);
        if (highTempAlarmResult != 0)
            return highTempAlarmResult;
        
        var highTempTripResult = Comparer<ConfigurationSetting?>.Default.Compare(HighTemperatureTrip, other.HighTemperatureTrip);
        if (highTempTripResult != 0)
            return highTempTripResult;
        
        var lowCurrentAlarmResult = Comparer<ConfigurationSetting?>.Default.Compare(LowCurrentAlarm, other.LowCurrentAlarm);
        if (lowCurrentAlarmResult != 0)
            return lowCurrentAlarmResult;
        
        var highCurrentAlarmResult = Comparer<ConfigurationSetting?>.Default.Compare(HighCurrentAlarm, other.HighCurrentAlarm);
        if (highCurrentAlarmResult != 0)
            return highCurrentAlarmResult;

        var highCurrentTripResult = Comparer<ConfigurationSetting?>.Default.Compare(HighCurrentTrip, other.HighCurrentTrip);
        if (highCurrentTripResult != 0)
            return highCurrentTripResult;
        
        var highGroundCurrentAlarmResult = Comparer<ConfigurationSetting?>.Default.Compare(HighGroundCurrentAlarm, other.HighGroundCurrentAlarm);
        if (highGroundCurrentAlarmResult != 0)
            return highGroundCurrentAlarmResult;
        
        var highGroundCurrentTripResult = Comparer<ConfigurationSetting?>.Default.Compare(HighGroundCurrentTrip, other.HighGroundCurrentTrip);
        if (highGroundCurrentTripResult != 0)
            return highGroundCurrentTripResult;
        
        var maintainLimiterResult = Comparer<ConfigurationSetting?>.Default.Compare(MaintainLimiter, other.MaintainLimiter);
        if (maintainLimiterResult != 0)
            return maintainLimiterResult;
        
        var maxLimiterResult = Comparer<ConfigurationSetting?>.Default.Compare(MaxLimiter, other.MaxLimiter);
        if (maxLimiterResult != 0)
            return maxLimiterResult;
        
        var limiterTripResult = Comparer<ConfigurationSetting?>.Default.Compare(LimiterTrip, other.LimiterTrip);
        if (limiterTripResult != 0)
            return limiterTripResult;
        
        var lowVoltageAlarmResult = Comparer<ConfigurationSetting?>.Default.Compare(LowVoltageAlarm, other.LowVoltageAlarm);
        if (lowVoltageAlarmResult != 0)
            return lowVoltageAlarmResult;
        
        var highVoltageAlarmResult = Comparer<ConfigurationSetting?>.Default.Compare(HighVoltageAlarm, other.HighVoltageAlarm);
        if (highVoltageAlarmResult != 0)
            return highVoltageAlarmResult;
        
        var nominalResistanceResult = Comparer<ConfigurationSetting?>.Default.Compare(NominalResistance, other.NominalResistance);
        if (nominalResistanceResult != 0)
            return nominalResistanceResult;
        
        var lowResistanceAlarmResult = Comparer<ConfigurationSetting?>.Default.Compare(LowResistanceAlarm, other.LowResistanceAlarm);
        if (lowResistanceAlarmResult != 0)
            return lowResistanceAlarmResult;
        
        var highResistanceAlarmResult = Comparer<ConfigurationSetting?>.Default.Compare(HighResistanceAlarm, other.HighResistanceAlarm);
        if (highResistanceAlarmResult != 0)
            return highResistanceAlarmResult;
        
        // Last setting check; PanelId, PanelName, FocusModeActive, ShowInList, Loaded and
        // MaxTemperature are never compared, so views differing only there reach the alarm check.
        var maintainPowerResult = Comparer<ConfigurationSetting?>.Default.Compare(MaintainPower, other.MaintainPower);
        if (maintainPowerResult != 0)
            return maintainPowerResult;

        // Tests the symmetric difference of the outer keys; -1 is returned in either direction,
        // e.g. keys {"A"} against {"A","B"} give -1 and so does the reverse, so for alarms only
        // zero versus non-zero carries meaning.
        if (Alarms.Keys.Except(other.Alarms.Keys).Concat(other.Alarms.Keys.Except(Alarms.Keys)).Any())
            return -1;
        
        // The outer key sets matched above, so looking up each key in other.Alarms finds an entry.
        foreach (var key in Alarms.Keys)
        {
            var selfGroupedAlarms = Alarms[key];
            var activeGroupedAlarms = other.Alarms[key];
            // Same symmetric-difference test on the byte keys within one group; any extra or
            // missing byte key gives -1.
            if (selfGroupedAlarms.Keys.Except(activeGroupedAlarms.Keys).Concat(activeGroupedAlarms.Keys.Except(selfGroupedAlarms.Keys)).Any())
                return -1;
            
            // Each Alarm is compared through its own CompareTo; indexing selfGroupedAlarms with
            // other's keys finds an entry because the inner key sets just matched.
            if (activeGroupedAlarms.Any(entry => selfGroupedAlarms[entry.Key].CompareTo(entry.Value) != 0))
                return -1;
        }
        
        // Every compared field, every alarm key and every Alarm value matched.
        return 0;

    }

    #endregion
}
