/*
 * Reduces readings to their plain mean and returns it as both low and high, with no unit
 * conversion; for example, 10, 20 and 30 give (20, 20).
 */
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.VirtualControllerServer.Definitions;

namespace Galvinia.TraceNetCloud.VirtualControllerServer.Models.TemperatureStrategies
{
    public class AverageTemperatureStrategy : ITemperatureCalculationStrategy
    {
        public (UnitValue, UnitValue) CalculateTemperature(List<Reading> readings)
        {
            // The unit comes from the first reading with a non-empty unit, or is null if none has
            // one. Average throws on an empty list.
            var averageUnitValue = new UnitValue(readings.Select(r => r.UnitValue.Value).Average(), readings.FirstOrDefault(r => r.UnitValue.Unit.IsNotNullOrEmpty())?.UnitValue.Unit);
            return (averageUnitValue, averageUnitValue);
        }
    }
}
