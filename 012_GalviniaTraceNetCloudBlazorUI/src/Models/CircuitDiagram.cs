/*
 * Builds the gauge set for one circuit's diagram from a CircuitDetailView. The constructor copies
 * header fields and then adds a gauge for each reading whose value parses as a float and is not
 * NaN. Gauges are added in a fixed order: temperature, current, ground current, limiter, voltage,
 * resistance, power. Each Get…GaugeObject method parses its reading again, sets the unit, gauge
 * type and fixed element ids, and attaches threshold tags from configuration settings through
 * TryAddTag. These builders are public but use float.Parse, so calling one directly on a reading
 * that does not parse throws.
 */
namespace Galvinia.TraceNetCloud.BlazorUI.Models;

using System;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Views;

public class CircuitDiagram
{
    public Guid CircuitId { get; set; }
    public string CircuitName { get; set; }
    public int CircuitNumber { get; set; }
    public List<GaugeDiagramObject> Gauges { get; set; } = new();
    public DeviceType ControllerType { get; set; }
    public double HeaterPercentage { get; set; }
    public string ProcessTag { get; set; }
    public bool CommError { get; set; }

    public CircuitDiagram(CircuitDetailView circuit)
    {
        CircuitId = circuit.CircuitId;
        CircuitName = circuit.CircuitName;
        CircuitNumber = circuit.CircuitNumber;
        ControllerType = circuit.ControllerType;
        HeaterPercentage = circuit.HeaterPercentage;
        ProcessTag = circuit.ProcessTag;
        // A comm error is hidden while lockout tag-out is "on" or "true" in any case. A missing
        // lockout value does not hide it.
        CommError = circuit.CommError && !"on".Equals(circuit?.LockoutTagOut?.Value, StringComparison.InvariantCultureIgnoreCase) && !"true".Equals(circuit?.LockoutTagOut?.Value, StringComparison.InvariantCultureIgnoreCase);

        // float.TryParse accepts the text "NaN", so the IsNaN check is what keeps such readings
        // off the diagram; a null value simply fails to parse.
        if (float.TryParse(circuit.Temperature.Value, out var temp) && !double.IsNaN(temp))
        { Gauges.Add(GetTemperatureGaugeObject(circuit)); }

        if (float.TryParse(circuit.Current.Value, out var current) && !double.IsNaN(current))
        { Gauges.Add(GetCurrentGaugeObject(circuit)); }

        if (float.TryParse(circuit.GroundCurrent.Value, out var gcurrent) && !double.IsNaN(gcurrent))
        { Gauges.Add(GetGroundCurrentGaugeObject(circuit)); }

        if (float.TryParse(circuit.LimiterReading.Value, out var limiter) && !double.IsNaN(limiter))
        { Gauges.Add(GetLimiterGaugeObject(circuit)); }

        if (float.TryParse(circuit.Voltage.Value, out var voltage) && !double.IsNaN(voltage))
        { Gauges.Add(GetVoltageGaugeObject(circuit)); }

        if (float.TryParse(circuit.Resistance.Value, out var resistance) && !double.IsNaN(resistance))
        { Gauges.Add(GetResistanceGaugeObject(circuit)); }

        if (float.TryParse(circuit.Power.Value, out var power) && !double.IsNaN(power))
        { Gauges.Add(GetPowerGaugeObject(circuit));}
    }

    public GaugeDiagramObject GetTemperatureGaugeObject(CircuitDetailView circuit)
    {
        var retGauge = new GaugeDiagramObject
        {
            Reading = float.Parse(circuit.Temperature.Value),
            Unit = circuit.Temperature.Unit,
            Type = ControllerType == DeviceType.Kapillar ? GaugeDiagramType.TemperatureWithMax : GaugeDiagramType.Temperature,
            ParentDivId = "temperature-gauge",
            SvgId = "temperature-gauge-svg",
            ThresholdTags = new List<ThresholdTagObject>(),
        };

        retGauge.TryAddTag(ThresholdType.HighHigh, "Trip", circuit.HighTemperatureTrip.Value);
        retGauge.TryAddTag(ThresholdType.High, "High", circuit.HighTemperatureAlarm.Value);
        retGauge.TryAddTag(ThresholdType.Maintain, "Maintain", circuit.MaintainTemperature.Value);
        
        if (float.TryParse(circuit.MaintainTemperature.Value, out var maintainTemperature)
            && float.TryParse(circuit.ControlBand.Value, out var controlBand))
        {
            // Added only when both maintain and control band parse, for any controller type. For
            // example, maintain 65 and band 5 give a Max tag of "70".
            retGauge.TryAddTag(ThresholdType.Max, "Max", (maintainTemperature + controlBand).ToString());
        }
        retGauge.TryAddTag(ThresholdType.Low, "Low", circuit.LowTemperatureAlarm.Value);
        
        return retGauge;
    }

    public GaugeDiagramObject GetCurrentGaugeObject (CircuitDetailView circuit)
    {
        var retGauge = new GaugeDiagramObject
        {
            Reading = float.Parse(circuit.Current.Value),
            Unit = circuit.Current.Unit,
            Type = GaugeDiagramType.Current,
            ParentDivId = "current-gauge",
            SvgId = "current-gauge-svg",
            ThresholdTags = new List<ThresholdTagObject>(),
            AllowNegativeReadings = false
        };

        // Only a null check, so the current gauge is mirrored even when the ground current text
        // does not parse.
        if (circuit.GroundCurrent.Value != null)
        {
            retGauge.Mirrored = true;
        }

        retGauge.TryAddTag(ThresholdType.HighHigh, "Trip", circuit.HighCurrentTrip.Value);
        retGauge.TryAddTag(ThresholdType.High, "High", circuit.HighCurrentAlarm.Value);
        retGauge.TryAddTag(ThresholdType.Low, "Low", circuit.LowCurrentAlarm.Value);

        return retGauge;
    }

    public GaugeDiagramObject GetGroundCurrentGaugeObject(CircuitDetailView circuit)
    {
        var retGauge = new GaugeDiagramObject
        {
            Reading = float.Parse(circuit.GroundCurrent.Value),
            Unit = circuit.GroundCurrent.Unit,
            Type = GaugeDiagramType.GroundCurrent,
            ParentDivId = "ground-current-gauge",
            SvgId = "ground-current-gauge-svg",
            ThresholdTags = new List<ThresholdTagObject>(),
            AllowNegativeReadings = false
        };

        retGauge.TryAddTag(ThresholdType.HighHigh, "Trip", circuit.HighGroundCurrentTrip.Value);
        retGauge.TryAddTag(ThresholdType.High, "High", circuit.HighGroundCurrentAlarm.Value);
        
        return retGauge;
    }

    public GaugeDiagramObject GetLimiterGaugeObject(CircuitDetailView circuit)
    {
        var retGauge = new GaugeDiagramObject
        {
            Reading = float.Parse(circuit.LimiterReading.Value),
            Unit = circuit.LimiterReading.Unit,
            Type = GaugeDiagramType.Limiter,
            ParentDivId = "limiter-gauge",
            SvgId = "limiter-gauge-svg",
            ThresholdTags = new List<ThresholdTagObject>(),
            AllowNegativeReadings = true
        };

        retGauge.TryAddTag(ThresholdType.HighHigh, "Trip", circuit.LimiterTrip.Value);
        retGauge.TryAddTag(ThresholdType.Max, "Max", circuit.MaxLimiter.Value);
        // The maintain limiter value is shown with the Low threshold type but labelled "Setpoint".
        retGauge.TryAddTag(ThresholdType.Low, "Setpoint", circuit.MaintainLimiter.Value);

        return retGauge;
    }

    public GaugeDiagramObject GetVoltageGaugeObject(CircuitDetailView circuit)
    {
        var retGauge = new GaugeDiagramObject
        {
            Reading = float.Parse(circuit.Voltage.Value),
            Unit = circuit.Voltage.Unit,
            Type = GaugeDiagramType.Voltage,
            ParentDivId = "voltage-gauge",
            SvgId = "voltage-gauge-svg",
            ThresholdTags = new List<ThresholdTagObject>(),
            AllowNegativeReadings = false
        };

        retGauge.TryAddTag(ThresholdType.Low, "Low", circuit.LowVoltageAlarm.Value);
        retGauge.TryAddTag(ThresholdType.High, "High", circuit.HighVoltageAlarm.Value);
        
        return retGauge;
    }

    public GaugeDiagramObject GetResistanceGaugeObject(CircuitDetailView circuit)
    {
        // When a nominal resistance parses, the alarm settings are read as percentages of it;
        // otherwise they are used as absolute values.
        var isRelative = float.TryParse(circuit.NominalResistance.Value, out var nominalResistance);
        
        var retGauge = new GaugeDiagramObject
        {
            Reading = float.Parse(circuit.Resistance.Value),
            Unit = circuit.Resistance.Unit,
            Type = GaugeDiagramType.Resistance,
            ParentDivId = "resistance-gauge",
            SvgId = "resistance-gauge-svg",
            ThresholdTags = new List<ThresholdTagObject>(),
            AllowNegativeReadings = false
        };

        // With nominal 200, a low alarm of 10 gives 200 - 20 = 180, and a high alarm of 15 on the
        // next line gives 200 + 30 = 230.
        retGauge.TryAddTag(ThresholdType.Low, "Low", circuit.LowResistanceAlarm.Value, v => isRelative ? nominalResistance - (nominalResistance * (v / 100)) : v);
        retGauge.TryAddTag(ThresholdType.High, "High", circuit.HighResistanceAlarm.Value, v => isRelative ? nominalResistance + (nominalResistance * (v / 100)) : v);

        return retGauge;
    }

    public GaugeDiagramObject GetPowerGaugeObject(CircuitDetailView circuit)
    {
        var retGauge = new GaugeDiagramObject
        {
            Reading = float.Parse(circuit.Power.Value),
            Unit = circuit.Power.Unit,
            Type = GaugeDiagramType.Power,
            ParentDivId = "power-gauge",
            SvgId = "power-gauge-svg",
            ThresholdTags = new List<ThresholdTagObject>(),
            AllowNegativeReadings = false
        };

        // The power gauge gets only a maintain tag.
        retGauge.TryAddTag(ThresholdType.Maintain, "Maintain", circuit.MaintainPower.Value);

        return retGauge;
    }
}
