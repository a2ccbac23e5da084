/*
 * Reduces readings to their smallest and largest values as low and high, without unit conversion;
 * for example, 12, 18 and 15 give (12, 18).
 */
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.VirtualControllerServer.Definitions;

namespace Galvinia.TraceNetCloud.VirtualControllerServer.Models.TemperatureStrategies
{
    public class MinMaxTemperatureStrategy : ITemperatureCalculationStrategy
    {
        /// <summary>
        /// Both items take the first non-empty unit found, else null. Min throws on an empty list.
        /// </summary>
        public (UnitValue, UnitValue) CalculateTemperature(List<Reading> readings) => (new UnitValue(readings.Select(r => r.UnitValue.Value).Min(), readings.FirstOrDefault(r => r.UnitValue.Unit.IsNotNullOrEmpty())?.UnitValue.Unit), new UnitValue(readings.Select(r => r.UnitValue.Value).Max(), readings.FirstOrDefault(r => r.UnitValue.Unit.IsNotNullOrEmpty())?.UnitValue.Unit));
    }
}
