/*
 * Decides whether a low-temperature alarm is active by converting the set point into the unit of
 * the calculated low reading and comparing the two.
 */
using Galvinia.TraceNetCloud.Dalrevik.Extensions;
using Galvinia.TraceNetCloud.Dalrevik.Helper;
using Galvinia.TraceNetCloud.VirtualControllerServer.Definitions;

namespace Galvinia.TraceNetCloud.VirtualControllerServer.Models.SetPointStrategies
{
    public class LowTemperatureStrategy : ISetPointEvaluationStrategy
    {
        public bool Evaluate((UnitValue Low, UnitValue High) calculatedTemperatures, UnitValue setPointUnitValue)
        {
            var targetUnit = calculatedTemperatures.Low.Unit.UnitFromEmbryxString();
            var originalUnit = setPointUnitValue.Unit.UnitFromEmbryxString();
            var convertedSetPoint = UnitConverter.Convert(setPointUnitValue.Value, originalUnit, targetUnit);
            // The comparison is strict: a low of 5 against a converted set point of 5 stays
            // inactive, while 4.9 activates.
            return calculatedTemperatures.Low.Value < convertedSetPoint;
        }
    }
}
