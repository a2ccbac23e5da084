/*
 * Reduces readings to the value of the one with the latest OccurredAt, returned as both low and
 * high.
 */
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.VirtualControllerServer.Definitions;

namespace Galvinia.TraceNetCloud.VirtualControllerServer.Models.TemperatureStrategies
{
    public class NewestTemperatureStrategy : ITemperatureCalculationStrategy
    {
        public (UnitValue, UnitValue) CalculateTemperature(List<Reading> readings)
        {
            // The unit may come from a different reading than the value. On tied times, the
            // earlier one in the list wins. First throws when empty.
            var newest = new UnitValue(readings.OrderByDescending(r => r.OccurredAt).First().UnitValue.Value, readings.FirstOrDefault(r => r.UnitValue.Unit.IsNotNullOrEmpty())?.UnitValue.Unit);
            return (newest, newest);
        }
    }
}
