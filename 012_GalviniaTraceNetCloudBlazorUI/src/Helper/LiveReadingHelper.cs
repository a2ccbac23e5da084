/*
 * Applies one live reading to a CircuitDetailView, choosing the target field from the type string
 * and returning true only when a stored value was changed.
 */
using System;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Alarms.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Views;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Panels.Views;

namespace Galvinia.TraceNetCloud.BlazorUI.Helper
{
    public static class LiveReadingHelper
    {
        public static bool UpdateCircuitValue(this CircuitDetailView circuit, double value, string unit, string type)
        {
            // A null circuit is reported as unchanged rather than throwing.
            if (circuit == null)
            {
                return false;
            }

            bool update = false;
            // Type names are matched exactly and case-sensitively. Any other type leaves the
            // circuit untouched and returns false.
            switch (type)
            {
                case "Temperature":
                    // Text readings are compared as value.ToString() together with the unit, and
                    // both must match to skip the update. For example, stored "12.5" and "°C" with
                    // a 12.5 °C reading returns false, while the same value in "°F" overwrites
                    // both fields.
                    if (circuit.Temperature.Value == value.ToString() && circuit.Temperature.Unit == unit)
                    {
                        return false;
                    }

                    circuit.Temperature.Value = value.ToString();
                    circuit.Temperature.Unit = unit;
                    update = true;
                    break;

                case "Current":
                    if (circuit.Current.Value == value.ToString() && circuit.Current.Unit == unit)
                    {
                        return false;
                    }

                    circuit.Current.Value = value.ToString();
                    circuit.Current.Unit = unit;
                    update = true;
                    break;

                case "GroundCurrent":
                    if (circuit.GroundCurrent.Value == value.ToString() && circuit.GroundCurrent.Unit == unit)
                    {
                        return false;
                    }

                    circuit.GroundCurrent.Value = value.ToString();
                    circuit.GroundCurrent.Unit = unit;
                    update = true;
                    break;

                case "PowerLevel":
                    // PowerLevel is kept as a double with no unit, and the unit argument is
                    // ignored. Differences below 0.01 count as unchanged: with 50.0 stored, a
                    // reading of 50.005 returns false and 50.02 overwrites it.
                    if (Math.Abs(circuit.HeaterPercentage - value) < 0.01)
                    {
                        return false;
                    }

                    circuit.HeaterPercentage = value;
                    update = true;
                    break;

                case "Voltage":
                    if (circuit.Voltage.Value == value.ToString() && circuit.Voltage.Unit == unit)
                    {
                        return false;
                    }

                    circuit.Voltage.Value = value.ToString();
                    circuit.Voltage.Unit = unit;
                    update = true;

                    break;

                default:
                    break;
            }
            return update;
        }

    }
}
