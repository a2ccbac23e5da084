/*
 * Flattens a CircuitDetailView into one row of a circuit list. It copies identity, readings and
 * alarm settings, derives the disabled, lockout and comm-error flags, and computes MaxTemperature
 * each time it is read. Settings objects are assigned straight from the view, not rebuilt.
 */
namespace Galvinia.TraceNetCloud.BlazorUI.Models;

using System;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Views;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models;
using ServiceStack;

public class CircuitListItem
{
    public Guid CircuitId { get; set; }
    public string CircuitName { get; set; }
    public string CircuitType { get; set; }
    public string CircuitNumber { get; set; }
    public bool IsDisabled { get; set; }
    public double HeaterPercentage { get; set; }
    public string ProcessTag { get; set; }
    public bool CommError { get; set; }
    /// <summary>
    /// Set only by the constructor.
    /// </summary>
    public bool LockoutTagOut { get; private set; }
    public UnitValue Temperature { get; set; }
    public UnitValue Current { get; set; }
    public UnitValue GroundCurrent { get;set; }

    public ConfigurationSetting LowTemperatureAlarm { get; set; }
    public ConfigurationSetting MaintainTemperature { get; set; }
    public ConfigurationSetting ControlBand { get; set; }

    /// <summary>
    /// Returns a new setting on each read. A null or empty maintain or band counts as 0, and the
    /// sum is formatted to one decimal. For example, 65 and 5.5 give "70.5", and 65 with no band
    /// gives "65.0".
    /// </summary>
    public ConfigurationSetting MaxTemperature =>
        new ConfigurationSetting
        {
            Value = ((MaintainTemperature is null || MaintainTemperature.Value.IsNullOrEmpty() ? 0 : MaintainTemperature.Value.ToFloat()) + (ControlBand is null || ControlBand.Value.IsNullOrEmpty() ? 0 : ControlBand.Value.ToFloat())).ToString("F1")
        };

    public ConfigurationSetting HighTemperatureAlarm { get; set; }
    public ConfigurationSetting HighTemperatureTrip { get; set; }
    public ConfigurationSetting LowCurrentAlarm { get; set; }
    public ConfigurationSetting HighCurrentAlarm { get; set; }
    public ConfigurationSetting HighCurrentTrip { get; set; }
        
    public ConfigurationSetting HighGroundCurrentAlarm { get; set; }
    public ConfigurationSetting HighGroundCurrentTrip { get; set; }

    public CircuitListItem(CircuitDetailView circuit)
    {
        CircuitId = circuit.CircuitId;
        CircuitName = circuit.CircuitName;
        CircuitType = circuit.CircuitType.ToString();
        CircuitNumber = circuit.CircuitNumberDisplay;
        // True when the status text starts with "Disabled"; a null status gives false.
        IsDisabled = circuit.CircuitStatus.Value?.StartsWith("Disabled") ?? false;
        HeaterPercentage = circuit.HeaterPercentage;
        ProcessTag = circuit.ProcessTag;
        // Comm error is cleared whenever lockout is on, so CommError and LockoutTagOut are never
        // both true.
        CommError = circuit.CommError && !"on".Equals(circuit.LockoutTagOut?.Value, StringComparison.InvariantCultureIgnoreCase) && !"true".Equals(circuit.LockoutTagOut?.Value, StringComparison.InvariantCultureIgnoreCase);
        // Same "on"/"true" test, case-insensitive, as used to clear CommError above.
        LockoutTagOut = "on".Equals(circuit.LockoutTagOut?.Value, StringComparison.InvariantCultureIgnoreCase) || "true".Equals(circuit.LockoutTagOut?.Value, StringComparison.InvariantCultureIgnoreCase);

        Temperature = circuit.Temperature;
        Current = circuit.Current;
        GroundCurrent = circuit.GroundCurrent;
        LowTemperatureAlarm = circuit.LowTemperatureAlarm;
        MaintainTemperature = circuit.MaintainTemperature;
        ControlBand = circuit.ControlBand;
        HighTemperatureAlarm = circuit.HighTemperatureAlarm;
        HighTemperatureTrip = circuit.HighTemperatureTrip;
        LowCurrentAlarm = circuit.LowCurrentAlarm;
        HighCurrentAlarm = circuit.HighCurrentAlarm;
        HighCurrentTrip = circuit.HighCurrentTrip;
        HighGroundCurrentAlarm = circuit.HighGroundCurrentAlarm;
        HighGroundCurrentTrip = circuit.HighGroundCurrentTrip;
    }

}
